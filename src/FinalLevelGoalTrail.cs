/*
 * Draws a line from the goal, as the orthographic game camera shows it, to a vortex center seen by
 * a second, perspective camera. Each frame the goal is projected to the screen and back into the
 * perspective camera's world. The line's start width and a rotating particle child are sized
 * inversely to the game camera's zoom.
 */
using UnityEngine;

public class FinalLevelGoalTrail : MonoBehaviour {

	public Transform Goal;
	public Transform VortexCenter;
	
	public GameObject gameCamera;
	public Camera PerspectiveCamera;
	
	public float startWidth = 10f;
	private float endWidth = 0.5f;
	
	private LineRenderer lr;
	
	public Transform particles;

	// Use this for initialization
	void Start () {
		lr = GetComponent<LineRenderer>();
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 screenPos = gameCamera.camera.WorldToScreenPoint(Goal.position);
		// The depth that WorldToScreenPoint returns is measured from the game camera and is reused
		// here as the distance in front of the perspective camera.
		Vector3 worldPos = PerspectiveCamera.ScreenToWorldPoint(screenPos);

		lr.SetPosition(0, worldPos);
		lr.SetPosition(1, VortexCenter.position);
		
		transform.position = worldPos;
		
		// With startWidth 10 and orthographic size 5 the line starts 2 units wide, narrowing to
		// 0.5 at the vortex.
		lr.SetWidth(startWidth/gameCamera.camera.orthographicSize, endWidth);
		
		//particles:
		Vector3 pRot = particles.localRotation.eulerAngles;
		pRot.z +=  -80f * Time.deltaTime;
		particles.localEulerAngles = pRot;
		
		// This works out to 8 divided by the orthographic size: size 4 gives scale 2.
		particles.localScale = Vector3.one * 2f/(gameCamera.camera.orthographicSize*0.25f);
	}
}
