using UnityEngine;
using System;

/// <summary>
/// Shared follow, pan, zoom and clamp steps. m_Grid must be set and carry a BoxCollider before
/// HandleZoom or Clip runs.
/// </summary>
public class CameraMovementBase : MonoBehaviour {
	public float m_PanControllerSensitivity = 10.0f;
	public float m_ZoomButtonSensitivity = 2.3f;
	public int m_PanTouchCount =2;
	public float m_ZoomFactor;
	public float m_MinZoom;
	
	//the object the camera moves towards, if any
	 public GameObject m_TargetLookAt = null;
	
	protected Vector3 m_TargetZoom = new Vector3(0,0,0);
	int m_CurMaxTouch = 0;
	protected Vector2 m_CurPan;
	protected Vector3 m_LastAvgDist;
	
	protected GameObject m_Grid;
	
	//how much of the distance to the target will we travel in one second
	//1 == wow not much time at all, 0 == never move
	public float m_AnimTowardsSnakeFactor = 1.0f;
		
	
	public void Start(){
		// Touches are read directly, so they must not also arrive as mouse input.
		Input.simulateMouseWithTouches = false;
	}
	
	public void SetLookAt(GameObject a_Go){
		m_TargetLookAt = a_Go;
		Camera cam = this.GetComponent<Camera>();
		// Snaps straight to the target, keeping the camera's z; HandleLookAt eases from here.
		cam.transform.position = new Vector3(a_Go.transform.position.x, a_Go.transform.position.y, cam.transform.position.z);
		
	}
	
	protected void HandleLookAt(){
		if(m_TargetLookAt != null){
			Vector2 pos = transform.position;
			Vector2 dir = (Vector2)m_TargetLookAt.transform.position - pos;
			// Within 0.005 units it snaps, so it does not creep towards the target forever.
			if(dir.magnitude < 0.005f)
				transform.position = new Vector3(m_TargetLookAt.transform.position.x, m_TargetLookAt.transform.position.y, transform.position.z);
			else{
				// Moves a fraction of the remaining gap each frame, e.g. factor 1 at 60 fps covers
				// about 1/60 of it.
				Vector2 newPos = pos + dir * m_AnimTowardsSnakeFactor * Time.deltaTime;
				transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
			}
		}
		
	}
	
	protected void HandlePan(){
		if(Input.touchCount == 0){
			m_CurMaxTouch = 0;
		}else{
			// Remembers the most fingers down since all were lifted, so lifting one finger out of
			// a pinch does not start a pan.
			m_CurMaxTouch = Math.Max(m_CurMaxTouch, Input.touchCount);
		}
		bool controllerPanning = false;
		if(MappedInput.Instance().m_Pan.Value.magnitude > 0.1f){
			// Controller pan fakes a drag start offset from the mouse, so the pan branch below
			// moves by that offset.
			m_CurPan = (Vector2)Input.mousePosition + MappedInput.Instance().m_Pan.Value * m_PanControllerSensitivity;
			controllerPanning = true;
		}
		
		if(Input.GetMouseButtonDown(1)){
			m_CurPan = Input.mousePosition;
		}
		else if(Input.GetMouseButton(1) || controllerPanning) {
			//ideal case, the pixel at m_CurPan(the old touch position) stays at same coordinates
			Vector3 newPos = ScreenToXYPlane(Input.mousePosition); 
			Vector3 oldPos = ScreenToXYPlane(m_CurPan);
			// Moves by the world difference, so the point under the old cursor ends up under the
			// new one.
			transform.position += oldPos - newPos;
			
			m_CurPan = Input.mousePosition;
			m_TargetLookAt = null;
		}
		else if(Input.touchCount >= m_PanTouchCount && Input.touchCount >= m_CurMaxTouch){
			Vector2 newPos = new Vector2(0,0);
			// Averages all touch positions into their centre.
			float incr = 1.0f/Input.touchCount;
			bool allPhases = true;
			foreach(Touch touch in Input.touches){
				if(touch.phase == TouchPhase.Began){
					allPhases = false;
				}
				newPos += touch.position * incr;
			}
			
			
			
			//a touch that just began has no previous position, so skip moving this update
			if(allPhases){
				//ideal case, the pixel at m_CurPan(the old touch position) stays at same coordinates
				Vector3 nNewPos = ScreenToXYPlane(newPos); 
				Vector3 oldPos = ScreenToXYPlane(m_CurPan);
				transform.position += oldPos - nNewPos;
			}
			
			m_CurPan = newPos;
			m_TargetLookAt = null;
		}
	}
	
	protected Vector3 ScreenToXYPlane(Vector2 a_ScreenPos){
		Camera cam = gameObject.GetComponent<Camera>();
		Ray ray = cam.ScreenPointToRay(a_ScreenPos);
		// Scales the ray to reach z = 0, e.g. origin z -10 with direction z 1 gives distance 10.
		return ray.origin + ray.direction * Math.Abs(1.0f / ray.direction[2] * ray.origin[2]);
	}
	
	/// <summary>
	/// if the player is doing pinch zooming, it will disable
	/// the targeting dynamic in the update
	/// </summary>
	/// <returns>
	/// a <see cref="System.Boolean"/> true if pinch-zooming
	/// </returns>
	protected bool HandleZoom(){
		Camera cam = gameObject.GetComponent<Camera>();
		if(Mathf.Abs(MappedInput.Instance().m_Zoom.Value) > 0.01f){
			// Button zoom aims at the screen centre; the amount builds up in m_TargetZoom.z and is
			// spent gradually below.
			m_TargetZoom = new Vector3(Screen.width/2f,Screen.height/2f,
			                                 m_TargetZoom.z + MappedInput.Instance().m_Zoom.Value  *
			                                 m_ZoomButtonSensitivity * Time.deltaTime);
		}else if(Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0.01f){
			m_TargetZoom = new Vector3(Input.mousePosition.x,Input.mousePosition.y,
			                                 m_TargetZoom.z + Input.GetAxis("Mouse ScrollWheel") *
			                                 m_ZoomFactor * Time.deltaTime);
			// Wheel zoom aims at the cursor and stops following; button zoom keeps following.
			m_TargetLookAt = null;
		}
	
		BoxCollider bcol = m_Grid.collider as BoxCollider;
		Vector3 hsize = bcol.size / 2.0f;
		
		//pinch zooming
		if(Input.touchCount == 2) {
			Vector2 center = (Input.touches[1].position +
			                  Input.touches[0].position) * 0.5f;
			
			Vector3 oldCenter = ScreenToXYPlane(center);
			Vector3 oldDist = ScreenToXYPlane(Input.touches[1].position)
				- ScreenToXYPlane(Input.touches[0].position);
			// A touch that just began has no previous spacing, so this frame only records
			// m_LastAvgDist.
			if(Input.touches[0].phase != TouchPhase.Began &&
			   Input.touches[1].phase != TouchPhase.Began){
				// Fingers spreading in world units shrink the orthographic size by that much,
				// which zooms in.
				cam.orthographicSize += m_LastAvgDist.magnitude - oldDist.magnitude;
				//constrain the camera inside the bounds, and outside the minimum zoom.
				cam.orthographicSize = Math.Max(Math.Min(cam.orthographicSize, Math.Min(hsize.y,hsize.x/cam.aspect)), m_MinZoom);
				
				//zoom linearly towards center of two fingers
				Vector3 newCenter = ScreenToXYPlane(center);
				// Shifts so the world point under the finger centre stays under it after resizing.
				transform.position -= newCenter - oldCenter;
			}
			// Measured after the resize, so next frame compares against the new view.
			m_LastAvgDist = ScreenToXYPlane(Input.touches[1].position)
					- ScreenToXYPlane(Input.touches[0].position);
			return true;
		}
		
		//target zooming
		if(m_TargetZoom.z != 0){
			Vector3 oldClip = ScreenToXYPlane(m_TargetZoom);
			// Spends 30% of the pending zoom per frame, then all of it once under 0.01, e.g. 0.2
			// applies 0.06 and leaves 0.14.
			float chng = Mathf.Abs(m_TargetZoom.z) > 0.01f ? m_TargetZoom.z * 0.3f
				: m_TargetZoom.z;
			// A positive amount grows the size, which zooms out.
			cam.orthographicSize *= 1.0f + chng;
			//constrain the camera inside the bounds, and outside the minimum zoom.
			cam.orthographicSize = Math.Max(Math.Min(cam.orthographicSize, Math.Min(hsize.y,hsize.x/cam.aspect)), m_MinZoom);
			
			//move the camera towards the point of zooming without
			//having to re-zoom
			Vector3 newClip = ScreenToXYPlane(m_TargetZoom);
			transform.position -= newClip - oldClip;
			m_TargetZoom.z -= chng;
		}
		return false;
	}
	
	/// <summary>
	/// Shrinks the view to fit the grid's box collider, then pushes the camera back so no edge
	/// shows past it.
	/// </summary>
	protected void Clip(){
		Camera cam = gameObject.GetComponent<Camera>();
		BoxCollider bcol = m_Grid.collider as BoxCollider;
		Vector3 hsize = bcol.size / 2.0f;
		Vector3 gridCenter = bcol.center + m_Grid.transform.position;
		
		//force zooming to console dims
		float camOrthWidth = cam.orthographicSize * cam.aspect;
		// Width is limited first, e.g. half-width 8 at aspect 2 caps the size at 4.
		if(camOrthWidth > hsize.x){
			cam.orthographicSize = hsize.x / cam.aspect;
			camOrthWidth = cam.orthographicSize*cam.aspect;
		}
		//force zooming so that we aren't all wacked out
		if(cam.orthographicSize > hsize.y){
			cam.orthographicSize = hsize.y;
		}
		
		//snap back to top, bottom, right, left
		Vector3 pos = transform.position;
		// Only top or bottom is corrected; a view taller than the grid was already ruled out
		// above.
		if(transform.position.y + cam.orthographicSize > gridCenter.y + hsize.y){
			pos.y = gridCenter.y + hsize.y - cam.orthographicSize;
		}else if(transform.position.y - cam.orthographicSize < gridCenter.y - hsize.y){
			pos.y = gridCenter.y - hsize.y + cam.orthographicSize;
		}

		if(transform.position.x + camOrthWidth > gridCenter.x + hsize.x){
			pos.x = gridCenter.x + hsize.x - camOrthWidth;
		}
		else if(transform.position.x - camOrthWidth < gridCenter.x - hsize.x){
			pos.x = gridCenter.x - hsize.x + camOrthWidth;
		}
		transform.position = pos;
	}
}
