/*
 * Makes this object face the camera named "Main Camera" in LateUpdate, after the camera has moved
 * for the frame. It either takes on the camera's rotation or points at the camera's position.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	private GameObject cam;
	public float weight;
	
	private Quaternion startRot;
	public bool useCamRotation = true;
	
	// Use this for initialization
	void Start () {
	
		cam = GameObject.Find("Main Camera");
		
		startRot = transform.rotation;
		
	}
	
	// Update is called once per frame
	void LateUpdate () {
	
		if (useCamRotation) {
			// A weight of 0 copies the camera rotation in full rather than leaving the start
			// rotation in place.
			if (weight == 0) {
				transform.rotation = cam.transform.rotation;
			} else {
				// Other weights blend from the rotation at Start: 1 gives the camera's rotation
				// and 0.5 gives halfway.
				transform.rotation = Quaternion.Lerp(startRot, cam.transform.rotation, weight);
			}
		} else {
			
			// World forward is used as the up hint while the object points at the camera's
			// position.
			transform.LookAt(cam.transform.position, Vector3.forward);
			
		}
		
	
	}
}
