/*
 * Scales this object with its distance from the camera named "Main Camera", relative to the
 * distance at Start.
 */
using UnityEngine;

public class HorizonScaler : MonoBehaviour {

	private float startDist;
	private float curDist;
	
	private GameObject cam;
	
	// Use this for initialization
	void Start () {
		cam = GameObject.Find("Main Camera");
		
		startDist = Vector3.Distance(transform.position, cam.transform.position);
		curDist = Vector3.Distance(transform.position, cam.transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		curDist = Vector3.Distance(transform.position, cam.transform.position);
	
		Vector3 scaleDir = Vector3.one * (curDist/startDist);
		// The scale is 1 plus 8 times the distance ratio: 9 at the start distance, and 17 when the
		// camera is twice as far away.
		transform.localScale = Vector3.one+scaleDir*8f;
	}
}
