/*
 * Each frame sets this object's _Alpha from its distance to cam_null: opaque within min, invisible
 * and without collision beyond max.
 */
using UnityEngine;

public class DistFade : MonoBehaviour {
	private Transform cam;
	public float alpa;
	public float min,max;

	void Start () {
		cam = GameObject.Find("cam_null").transform;
	}
	
	void LateUpdate () {
		float dist = Vector3.Distance(cam.position,transform.position);
		float alpha;
		if(dist < min){
			alpha = 1;
			collider.enabled = true;
		}else if(dist > max){
			alpha = 0;
			collider.enabled = false;
		}else{
			collider.enabled = true;
			// With min 10, max 30 and dist 20, alpha is (30 - 20) / 20 = 0.5.
			alpha = (max - dist) / (max - min);
		}
		alpa = dist;
		renderer.material.SetFloat("_Alpha",alpha);
	}
}
