/*
 * Copies the rotation of the object named Camera, plus a fixed offset, each frame.
 */
using UnityEngine;

[System.Serializable]
public partial class Billboard : MonoBehaviour
{
  public Transform cam;
  
  public void Start()
  {
    cam = GameObject.Find("Camera").transform;
  }
  
  public void Update()
  {
    transform.rotation = cam.rotation * Quaternion.Euler( 90, 180, 0 );
  }
}
