/*
 * Turns and zooms the object named y_cloth by touch. One finger drags yaw and pitch; two fingers
 * drag by their midpoint and pinch to scale within 1 to 3; pitch stays within -30 to 20 degrees.
 * Each gesture stores anchor values when it begins, and later Moved frames compute absolute
 * results from them. With no touch, or three or more, the last per-frame rotation change keeps
 * being added and shrinks by dampingFactor, so a flick coasts.
 */
using UnityEngine;

[System.Serializable]
public partial class Janissary : MonoBehaviour
{
  public float anchorX;
  public float anchorY;
  public float rotationX;
  public float rotationY;
  /// <summary>
  /// Change of rotation during the last Moved frame, reused as a per-frame velocity while no touch
  /// is active.
  /// </summary>
  public float derivativeX;
  public float derivativeY;
  /// <summary>
  /// Multiplier applied to that velocity each coasting frame; stays 1 until the first one- or
  /// two-finger touch sets it to 0.9.
  /// </summary>
  public float dampingFactor;
  public float anchorAngleX;
  public float anchorAngleY;
  public float anchorDistance;
  public float anchorScale;
  public GameObject mainGroup;
  
  public Janissary()
  {
    // With damping 1 and derivativeX 0.02, the object yaws 0.02 degrees per frame without decay
    // until first touched.
    anchorScale = 1f;
    derivativeX = 0.02f;
    dampingFactor = 1f;
  }
  
  public void Start()
  {
    mainGroup = GameObject.Find("y_cloth");
    mainGroup.transform.rotation = Quaternion.Euler(rotationY,0,0) * Quaternion.Euler(0,rotationX,0);
    mainGroup.transform.localScale = new Vector3(anchorScale,anchorScale,anchorScale);
  }
  
  public void Update()
  {
    if( Input.touchCount == 1 ) {
      dampingFactor = 0.9f;
      if( Input.touches[0].phase == TouchPhase.Began ) {
        anchorX = Input.touches[0].position.x;
        anchorY = Input.touches[0].position.y;
        anchorAngleX = rotationX;
        anchorAngleY = rotationY;
      } else if( Input.touches[0].phase == TouchPhase.Moved ) {
        // Storing the negated old angle and adding the new one below leaves the per-frame change:
        // from 10 to 12 gives 2.
        derivativeX = -rotationX;
        derivativeY = -rotationY;
        // 0.2 degrees per pixel, X negated: a 50 pixel drag right from anchorAngleX 0 gives
        // rotationX -10.
        rotationX = anchorAngleX + ( Input.touches[0].position.x - anchorX ) * -0.2f;
        rotationY = anchorAngleY + ( Input.touches[0].position.y - anchorY ) * 0.2f;
        // Moving the anchor to the clamp point lets a reversed drag respond at once instead of
        // first undoing the overshoot.
        if( rotationY > 20 ) {
          rotationY = 20;
          anchorY = Input.touches[0].position.y;
          anchorAngleY = 20;
        }
        if( rotationY < -30 ) {
          rotationY = -30;
          anchorY = Input.touches[0].position.y;
          anchorAngleY = -30;
        }
        derivativeX += rotationX;
        derivativeY += rotationY;
        
        mainGroup.transform.rotation = Quaternion.Euler(rotationY,0,0) * Quaternion.Euler(0,rotationX,0);
      } else if( Input.touches[0].phase == TouchPhase.Ended ) {
      }
    } else if( Input.touchCount == 2 ) {
      dampingFactor = 0.9f;
      // When one finger lifts, re-anchor on the remaining finger so rotation does not jump from
      // the midpoint to that finger.
      if( Input.touches[0].phase != TouchPhase.Ended && Input.touches[1].phase == TouchPhase.Ended ) {
        anchorX = Input.touches[0].position.x;
        anchorY = Input.touches[0].position.y;
        anchorAngleX = rotationX;
        anchorAngleY = rotationY;
        dampingFactor = 0.9f;
      } else if( Input.touches[0].phase == TouchPhase.Ended && Input.touches[1].phase != TouchPhase.Ended ) {
        anchorX = Input.touches[1].position.x;
        anchorY = Input.touches[1].position.y;
        anchorAngleX = rotationX;
        anchorAngleY = rotationY;
      } else if( Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began ) {
        anchorX = ( Input.touches[0].position.x + Input.touches[1].position.x ) * 0.5f;
        anchorY = ( Input.touches[0].position.y + Input.touches[1].position.y ) * 0.5f;
        anchorAngleX = rotationX;
        anchorAngleY = rotationY;
        anchorDistance = Vector2.Distance( Input.touches[0].position, Input.touches[1].position );
        anchorScale = mainGroup.transform.localScale.x;
      } else if( Input.touches[0].phase == TouchPhase.Ended && Input.touches[1].phase == TouchPhase.Ended ) {
      } else if( Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved ) {
        var distance = Vector2.Distance( Input.touches[0].position, Input.touches[1].position );
        var mid = ( Input.touches[0].position + Input.touches[1].position ) * 0.5f;
        derivativeX = -rotationX;
        derivativeY = -rotationY;
        rotationX = anchorAngleX + ( mid.x - anchorX ) * -0.2f;
        rotationY = anchorAngleY + ( mid.y - anchorY ) * 0.2f;
        if( rotationY > 20 ) {
          rotationY = 20;
          anchorY = mid.y;
          anchorAngleY = 20;
        }
        if( rotationY < -30 ) {
          rotationY = -30;
          anchorY = mid.y;
          anchorAngleY = -30;
        }
        derivativeX += rotationX;
        derivativeY += rotationY;
        
        mainGroup.transform.rotation = Quaternion.Euler(rotationY,0,0) * Quaternion.Euler(0,rotationX,0);
        // 0.01 scale per pixel of spacing change: anchorScale 1, anchorDistance 200 and distance
        // 300 give 1 + 100 * 0.01 = 2.
        var scale = anchorScale - ( anchorDistance - distance ) * 0.01f;
        if( scale > 3f ) {
          scale = 3f;
          anchorDistance = distance;
          anchorScale = scale;
        }
        if( scale < 1f ) {
          scale = 1f;
          anchorDistance = distance;
          anchorScale = scale;
        }
        mainGroup.transform.localScale = new Vector3(scale,scale,scale);
      }
    } else {
      // Coasting: with 0.9 damping a derivative of 5 adds 4.5, 4.05 and so on, 45 degrees in
      // total.
      derivativeX *= dampingFactor;
      derivativeY *= dampingFactor;
      rotationX += derivativeX;
      rotationY += derivativeY;
      // Clamped without touching derivativeY, which keeps pushing against the bound until it
      // decays.
      if( rotationY > 20 ) rotationY = 20;
      if( rotationY < -30 ) rotationY = -30;
      mainGroup.transform.rotation = Quaternion.Euler(rotationY,0,0) * Quaternion.Euler(0,rotationX,0);
    }
  }
}
