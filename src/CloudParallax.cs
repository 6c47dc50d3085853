using UnityEngine;

public class CloudParallax : MonoBehaviour {
	//used to wrap around, if not using the disable turn on
	public float rightBound = 30.0f;
	public float leftBound = -10.0f;
	private float verticalCenter = 5.0f;
	
	//the stored starting position of the moving prop
	private Vector3 startPos;
	//how much have we offset the parallax
	private Vector3 scrollOffset;
	
	//computing the camera position differences, needed to 
	//handle parallax
	private Vector3 camPosXY = Vector3.zero;
	//gridlogic dims... loaded at start, used for camera
	//relationship
	private Vector3 gridLogicSize = Vector3.zero;
	private Vector3 gridLogicCenter = Vector3.zero;
	
	//only apply parallax horizontally, ignore the camera's Y
	public bool onlyHorizontalParallax = false;
	//instead of having depth indicate parallax, have it indicate
	//scroll speed
	public bool scrollOnly = false;
	
	//indicates how much this cloud should be scrolling
	public float scrollSpeed;
	//scroll left or right
	public bool scrollLeft = false;
	//should we wrap around
	public bool disableWrap = false;
	
	
	float newScrollSpeed;
	Vector3 newPos;
	float depth;
	
	// Use this for initialization
	void Start () {
		//used for calculating the vertical center for convenience
		GameObject go = GameObject.Find("GridLogic");
		if(go != null){
			// Vertical centre comes from GridLogic's collider when present, otherwise it stays at
			// 5.
			verticalCenter = go.collider.bounds.center.y;
		}
		//only horizontal... no vertical scaling, so we can do this once
		gridLogicCenter = new Vector3((rightBound + leftBound)/2.0f, verticalCenter, 0);
		startPos = transform.localPosition;
		//convert depth into a reasonable parallax speed
		//convert scroll speed into per frame
		depth = transform.position.z * 0.1f;
		// Larger z scrolls slower, clamped to 0..scrollSpeed and scaled per fixed step, e.g. speed
		// 10 at z 4 gives 0.06.
		newScrollSpeed = Mathf.Clamp(scrollSpeed - transform.position.z,0,scrollSpeed) * 0.01f;
		
		if(scrollLeft) newScrollSpeed *= -1.0f;
	}
	
	//scroll individually
	void FixedUpdate(){
		// Wraps one unit past either bound; with wrap disabled the cloud stops moving there.
		if(startPos.x < leftBound - 1.0f){
			if(!disableWrap)
				startPos.x = rightBound;

		}else if(startPos.x > rightBound + 1.0f){
			if(!disableWrap)
				startPos.x = leftBound;

			
		}else{
			startPos.x += newScrollSpeed;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		//perform movement updating
		//its scroll only, so we don't need to move it around with camera
		if(scrollOnly){
			newPos = startPos;
		}else{
			camPosXY = new Vector3(Camera.main.transform.position.x,
		                      Camera.main.transform.position.y,
		                      0) - gridLogicCenter;
			if(onlyHorizontalParallax) camPosXY.y = 0;
			// Offsets by the camera's distance from the grid centre, scaled by depth.
			newPos = startPos + camPosXY * depth;
		}
		transform.localPosition = newPos;
	}
}
