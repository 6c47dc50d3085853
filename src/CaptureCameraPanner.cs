/*
 * Pans this camera sideways at a steady rate, wrapping between two x bounds, for a capture or
 * attract view. Start turns off GameCameraMovement, sets the orthographic zoom and works out the
 * starting point and step size. FixedUpdate advances a stored position, and LateUpdate writes it
 * to the transform, so the panning runs at the physics rate.
 */
using UnityEngine;

public class CaptureCameraPanner : MonoBehaviour {

	private Vector3 startPos;
	private Vector3 scrollOffset;
	public float scrollSpeed;
	public bool scrollLeft;
	public bool disableWrap;
	
	private float newScrollSpeed;
	private Vector3 newPos;
	
	private Camera cam;
	
	public float rightBound = 30f;
	public float leftBound = -10f;
	private float verticalCenter = 5f;
	
	public float xStartOffset = 10f;
	public float zoom = 6f;
	
	private Vector3 gridLogicSize = Vector3.zero;
	private Vector3 gridLogicCenter = Vector3.zero;
	
	// Use this for initialization
	void Start () {
	
		GameObject GridLogic = GameObject.Find("GridLogic");
		if (GridLogic != null) {
			verticalCenter = GridLogic.collider.bounds.center.y;
		}
		
		GameCameraMovement gcm = GetComponent<GameCameraMovement>();
		gcm.enabled = false;
		cam = GetComponent<Camera>();
		
		cam.orthographicSize = zoom;
		
		gridLogicCenter = new Vector3((rightBound+leftBound)*0.5f, verticalCenter, 0f);
		
		startPos = transform.localPosition;
		// The pan starts xStartOffset to the left of where the camera was placed.
		startPos.x -= xStartOffset;
		
		// The step is per fixed update: scrollSpeed 5 gives 0.05 units per step, or -0.05 with
		// scrollLeft.
		newScrollSpeed = Mathf.Clamp(scrollSpeed, 0f, scrollSpeed) * 0.01f;
		if (scrollLeft) {
			newScrollSpeed = newScrollSpeed * -1;
		}
		
	}
	
	void FixedUpdate () {
		
		// A one-unit margin past each bound triggers the wrap. With leftBound -10 the jump to
		// rightBound happens once x drops below -11. On a wrap frame the position does not
		// advance. With disableWrap the position stays outside, and since only the last branch
		// moves it, panning stops.
		if (startPos.x < leftBound-1) {
			if (!disableWrap) {
				startPos.x = rightBound;
			}
		} else if (startPos.x > rightBound+1) {
			if (!disableWrap) {
				startPos.x = leftBound;
			}
		} else {
			startPos.x += newScrollSpeed;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		newPos = startPos;
		transform.localPosition = newPos;
	}
}
