/*
 * Orbits this rig around the world origin from touch input. One finger, or the midpoint of two,
 * drags yaw and tilt, and a pinch changes the orbit radius. With no touch, the last per-frame turn
 * carries on and decays. A touch that first hits ly_gui through the UI camera is ignored. A tap on
 * one of four named colliders restarts the listed animations instead of starting a drag.
 */
using UnityEngine;

public class WeaponCamera : MonoBehaviour {
	protected float anchorX;
	protected float anchorY;
	/// <summary>
	/// Yaw in degrees, held within 3 to 177; rotationY is tilt, held within -60 to 60.
	/// </summary>
	protected float rotationX;
	protected float rotationY;
	/// <summary>
	/// Per-frame turn, reused as inertia after fingers lift. With dampingFactor at 1, this start
	/// value turns the rig 0.02° a frame until the first touch sets damping to 0.9.
	/// </summary>
	protected float derivativeX = 0.02f;
	protected float derivativeY;
	protected float dampingFactor =1.0f;
	protected float outdoorZoom =1;
	/// <summary>
	/// Rotation when the drag began; each move sets rotation to this plus the pointer's offset from
	/// anchorX/anchorY, so error does not build up frame to frame.
	/// </summary>
	protected float anchorAngleX;
	protected float anchorAngleY;
	protected float anchorDistance;
	protected float anchorFOV;
	protected float anchorZoom;
	protected float sensitivityFactor = 1;

	protected bool gotAnchor = false;
	protected int previousX = 0;
	protected float positiveDeltaCount = 0;
	protected float negativeDeltaCount = 0;
	private int mode;
	private float defaultFOV = 70.0f;
	private float sensitivityX = 0.25f;
	private float sensitivityY = 0.25f;
	private float sensitivityZ = 0.25f;
	private float sensitivityZZ = 0.002f;
	
	void Start() {
		Transform camera = transform.Find("Camera");
		// Sensitivity scales to a 1024-pixel width: on a 2048-wide screen the factor is 0.5, so a
		// 100-pixel drag turns 100 × 0.25 × 0.5 = 12.5°.
		sensitivityFactor = 1024.0f/Screen.width;
		
		// Zeroing position first makes TransformPoint measure 500 × outdoorZoom along the rotated
		// local X from the origin. This uses rotationX/Y before they are set to 90 and -10 below;
		// those values apply from the first Update.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.Euler(0, -rotationX, 0) * Quaternion.Euler(0, 0, -rotationY);
		transform.position = transform.TransformPoint(new Vector3(500.0f, 0, 0) * outdoorZoom);
		Vector3 ce = camera.localEulerAngles;
		
		// A child yaw of 270° points the camera along the parent's -X, back toward the origin the
		// rig sits away from.
		ce.y = 270.0f;
		
		camera.localEulerAngles = ce;
		rotationX = 90.0f;
		rotationY = -10.0f;
		outdoorZoom = 1;
		
		gotAnchor = false;
		
		// Replaces any uiCamera set in the inspector.
		uiCamera = GameObject.Find ("/UI Root (2D)/Camera");
	}

	public Animation[] animations;
	public GameObject uiCamera;

	private void playAnim(AnimationState state){
		state.enabled = true;
		state.speed = 1.0f;
		state.time = 0.0f;
		state.layer = 1;
		state.weight = 1.0f;
	}
	void Update() {
		if( mode == 0 ){
			if (Input.touchCount == 1){
				dampingFactor = 0.9f;
				
				if (Input.touches[0].phase == TouchPhase.Began){
					Ray ray = uiCamera.camera.ScreenPointToRay(Input.touches[0].position);
					RaycastHit hit;
					//hit ui
					if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("ly_gui"))){
						Debug.Log(hit.collider.name);
						
						return;
					}
					
					Transform camera = transform.Find("Camera");
					Ray ray2 = camera.camera.ScreenPointToRay(Input.touches[0].position);
					RaycastHit hit2;
					bool clicked = false;
					if( Physics.Raycast(ray2, out hit2, 10000) ){
						Debug.Log(hit2.collider.name);
						// A hit on one of these four colliders counts as a tap that plays each
						// animation's default clip rather than starting a drag.
						if( hit2.collider.name == "ind02_04" || hit2.collider.name == "ind02_06" || hit2.collider.name == "ind02_08" || hit2.collider.name == "ind02_10" ){
							clicked = true;
							foreach( Animation obj in animations ){
								playAnim( obj[obj.clip.name] );
							}
						}
					}
					if( !clicked ){
						gotAnchor = true;
						anchorX = Input.mousePosition.x;
						anchorY = Input.mousePosition.y;
						anchorAngleX = rotationX;
						anchorAngleY = rotationY;
					}
				}else if (Input.touches[0].phase == TouchPhase.Moved && gotAnchor){
					// After the += below, derivativeX/Y hold new minus old rotation, the velocity
					// the no-touch branch keeps applying.
					derivativeX = -rotationX;
					derivativeY = -rotationY;
					rotationX = anchorAngleX + (Input.touches[0].position.x -anchorX) *-sensitivityX*sensitivityFactor;
					rotationY = anchorAngleY + (Input.touches[0].position.y -anchorY) *sensitivityY*sensitivityFactor;
					
					// At a limit, the anchor moves to the current pointer and limit angle, so
					// reversing the finger turns back at once instead of first undoing the
					// overshoot.
					if (rotationY > 60){
						rotationY = 60;
						anchorY = Input.mousePosition.y;
						anchorAngleY = 60;
					}
					
					if (rotationY < -60){
						rotationY = -60;
						anchorY = Input.mousePosition.y;
						anchorAngleY = -60;
					}
					if( rotationX > 177 ){
						rotationX = 177;
						anchorX = Input.mousePosition.x;
						anchorAngleX = 177;
					}
					if( rotationX < 3 ){
						rotationX = 3;
						anchorX = Input.mousePosition.x;
						anchorAngleX = 3;
					}
					
					Debug.Log( rotationX );
					
					derivativeX += rotationX;
					derivativeY += rotationY;
					
					transform.position = Vector3.zero;
					transform.rotation = Quaternion.Euler(0, -rotationX, 0) * Quaternion.Euler(0, 0, -rotationY);
					transform.position = transform.TransformPoint(new Vector3(500.0f, 0, 0) * outdoorZoom);
				}else if( Input.touches[0].phase == TouchPhase.Ended ){
					gotAnchor = false;
				}
			}else if(Input.touchCount == 2 ){
				dampingFactor = 0.9f;
				
				// When one of two fingers lifts, re-anchoring on the remaining finger lets the
				// drag continue from the current angle without a jump.
				if( Input.touches[0].phase != TouchPhase.Ended && Input.touches[1].phase == TouchPhase.Ended ){
					gotAnchor = true;
					anchorX = Input.touches[0].position.x;
					anchorY = Input.touches[0].position.y;
					anchorAngleX = rotationX;
					anchorAngleY = rotationY;
					
					dampingFactor = 0.9f;
				}else if( Input.touches[0].phase == TouchPhase.Ended && Input.touches[1].phase != TouchPhase.Ended ){
					gotAnchor = true;
					anchorX = Input.touches[1].position.x;
					anchorY = Input.touches[1].position.y;
					anchorAngleX = rotationX;
					anchorAngleY = rotationY;
				}else if ( Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began ){
					Ray ray = uiCamera.camera.ScreenPointToRay(Input.touches[0].position);
					RaycastHit hit;
					//hit ui
					if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("ly_gui"))){
						return;
					}
					
					gotAnchor = true;
					anchorX = (Input.touches[0].position.x + Input.touches[1].position.x)*0.5f;
					anchorY = (Input.touches[0].position.y + Input.touches[1].position.y)*0.5f;
					anchorAngleX = rotationX;
					anchorAngleY = rotationY;
					// Finger spacing and zoom at the pinch start are the base for the zoom
					// computed on later moves.
					anchorDistance = Vector2.Distance(Input.touches[0].position , Input.touches[1].position);
					anchorZoom = outdoorZoom;
				}else if( Input.touches[0].phase == TouchPhase.Ended && Input.touches[1].phase == TouchPhase.Ended ){
					gotAnchor = false;
				}else if ( (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved) && gotAnchor){
					
					float distance = Vector2.Distance(Input.touches[0].position , Input.touches[1].position);
					
					Vector2 pivot = (Input.touches[0].position + Input.touches[1].position)*0.5f;
					
					derivativeX = -rotationX;
					derivativeY = -rotationY;
					rotationX = anchorAngleX + (pivot.x -anchorX) *-sensitivityX*sensitivityFactor;
					rotationY = anchorAngleY + (pivot.y -anchorY) *sensitivityY*sensitivityFactor;
					
					if (rotationY > 60){
						rotationY = 60;
						anchorY = pivot.y;
						anchorAngleY = 60;
					}
					
					if (rotationY < -60){
						rotationY = -60;
						anchorY = pivot.y;
						anchorAngleY = -60;
					}
					if( rotationX > 177 ){
						rotationX = 177;
						anchorX = pivot.x;
						anchorAngleX = 177;
					}
					if( rotationX < 3 ){
						rotationX = 3;
						anchorX = pivot.x;
						anchorAngleX = 3;
					}
					
					derivativeX += rotationX;
					derivativeY += rotationY;
					
					transform.position = Vector3.zero;
					transform.rotation = Quaternion.Euler(0, -rotationX, 0) * Quaternion.Euler(0, 0, -rotationY);
					
					// Spreading fingers lowers zoom: with anchorZoom 1, a spread 200 pixels wider
					// and factor 1 gives 1 - 200 × 0.002 = 0.6, an orbit radius of 300.
					float deltaZoom = anchorZoom +(anchorDistance - distance)*sensitivityZZ*sensitivityFactor;
					
					// Zoom stays within 0.4 to 1.0, a radius of 200 to 500; hitting a limit
					// re-anchors the pinch the same way the angle limits do.
					if( deltaZoom > 1.0f ){
						deltaZoom = 1.0f;
						anchorDistance = distance;
						anchorZoom = deltaZoom;
					}
					
					if( deltaZoom < 0.4f ){
						deltaZoom = 0.4f;
						anchorDistance = distance;
						anchorZoom = deltaZoom;
					}
					
					outdoorZoom = deltaZoom;
					
					transform.position = transform.TransformPoint(new Vector3(500.0f, 0, 0) * outdoorZoom);
				}
			}else{
				// With no touch, the last per-frame turn decays: a 10° turn with damping 0.9 adds
				// 9, 8.1 and so on, about 90° more in total.
				derivativeX *= dampingFactor;
				derivativeY *= dampingFactor;
				
				rotationX += derivativeX;
				rotationY += derivativeY;
				
				if (rotationY > 60){
					rotationY = 60;
				}
				
				if (rotationY < -60){
					rotationY = -60;
				}
				if( rotationX > 177 ){
					rotationX = 177;
				}
				if( rotationX < 3 ){
					rotationX = 3;
				}
				
				transform.position = Vector3.zero;
				transform.rotation = Quaternion.Euler(0, -rotationX, 0) * Quaternion.Euler(0, 0, -rotationY);
				transform.position = transform.TransformPoint(new Vector3(500.0f, 0, 0) * outdoorZoom);
			}
		}
	}

}
