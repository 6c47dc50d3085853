using UnityEngine;

public class ScreenTransitionHandler : MonoBehaviour
{
	//Here are our clouds. We'll make them transition on and off the screen.
	public GameObject cloudPrefabLL;
	public GameObject cloudPrefabUL;
	public GameObject cloudPrefabUR;
	public GameObject cloudPrefabLR;
	
	private GameObject cloudUL;
	private GameObject cloudUR;
	private GameObject cloudLR;
	private GameObject cloudLL;
	
	//Our instructions for animating the clouds.
	private float curTransitionScale;
	private bool transitionOut;
	private float timer;
	
	private GameObject guiCamera;
	
	private Vector4 bounds;
	
	private bool firstUpdateDone = false;
	
	private float zDepth;
	
	private bool isHurrying = false;
	private float startTimer = 0; 
	
	//What level do we load when we're done?
	private string levelToLoad = string.Empty;
	
	private float initialTransitionScale = 1.2f;
	private float transitionTimeScale = 1.25f;
	private float transitionOutDelay = 3.1f;
	
	private bool didPlaySound_In = false;
	private bool didPlaySound_Out = false;
	
	/// <summary>
	/// The four clouds start stacked at the GUI camera centre, at scale 1.2, covering the screen.
	/// </summary>
	void Start()
	{
		// Falls back to this object when there is no NGUI UICamera in the scene.
		guiCamera = Object.FindObjectOfType<UICamera>() == null ? gameObject : Object.FindObjectOfType<UICamera>().gameObject;
		
		// Half a unit in front of the camera, so the clouds draw before the scene.
		zDepth = guiCamera.transform.position.z + 0.5f;
		curTransitionScale = initialTransitionScale;
		
		Vector3 centerPos = new Vector3(guiCamera.transform.position.x,guiCamera.transform.position.y,zDepth);
		cloudUL = Instantiate (cloudPrefabUL,centerPos,Quaternion.identity) as GameObject;
		cloudUL.transform.localScale = Vector3.one * curTransitionScale;
		cloudUR = Instantiate(cloudPrefabUR,centerPos,Quaternion.identity) as GameObject;
		cloudUR.transform.localScale = Vector3.one * curTransitionScale;
		cloudLR = Instantiate(cloudPrefabLR,centerPos,Quaternion.identity) as GameObject;
		cloudLR.transform.localScale = Vector3.one * curTransitionScale;
		cloudLL = Instantiate(cloudPrefabLL,centerPos,Quaternion.identity) as GameObject;
		cloudLL.transform.localScale = Vector3.one * curTransitionScale;
		
		//Get the camera bounds
		bounds = CameraBounds(guiCamera.camera);
	}

	//Utility function to calculate the bounds of our camera.
	// This is robust against resizing the window.
	// Kept as Vector4 since that's what the rest of the scripts are expecting
	public Vector4 CameraBounds(Camera camera)
	{
		//Get the half extents of the camera, so we know how far off screen the clouds have to move.
		Vector2 halfExtents = new Vector2(camera.orthographicSize * Screen.width / Screen.height, camera.orthographicSize);

		//A bit of padding so the clouds end up fully off screen.
		Vector2 padding = new Vector2(0.2f,0.2f);
		Vector2 minCorner = new Vector2(camera.transform.position.x, camera.transform.position.y) - (halfExtents + padding);
		Vector2 maxCorner = new Vector2(camera.transform.position.x, camera.transform.position.y) + (halfExtents + padding);
		
		return new Vector4(minCorner.x, minCorner.y, maxCorner.x, maxCorner.y);
	}

	//Move our clouds.
	void Update()
	{ 
		//Set our bounds on the near plane.
		bounds = CameraBounds(guiCamera.camera);

		//Get our points around the screen: (Upper Left, Upper Right, Bottom Right, Bottom Left)
		Vector3 cloudCenter = new Vector3(guiCamera.transform.position.x, guiCamera.transform.position.y, zDepth);
		// In bounds, x and y are the minimum corner and z and w the maximum, so w is the top edge.
		Vector3 cloudPos_UL = new Vector3(bounds.x, bounds.w, zDepth);
		Vector3 cloudPos_UR = new Vector3(bounds.z, bounds.w, zDepth);
		Vector3 cloudPos_LR = new Vector3(bounds.z, bounds.y, zDepth);
		Vector3 cloudPos_LL = new Vector3(bounds.x, bounds.y, zDepth);

		// timer runs from 0 up to 1; SmoothStep eases the cloud movement at both ends.
		float t = Mathf.SmoothStep(0,1,this.timer);
		
		// Opening only starts once 0.6 s have passed since the scene started.
		if(!transitionOut && firstUpdateDone)
		{
			if(!didPlaySound_In)
			{
				MasterAudio.PlaySound("CloudTransition_In");
				didPlaySound_In = true;
			}
			
			if (t < 1)
			{
				//Interpolate the base transition scale.
				this.curTransitionScale = Mathf.SmoothStep(this.initialTransitionScale,1.8f,this.timer);
				//Move our clouds.
				this.cloudUL.transform.position = Vector3.Lerp(cloudCenter,cloudPos_UL,t);
				this.cloudUR.transform.position = Vector3.Lerp(cloudCenter,cloudPos_UR,t);
				this.cloudLR.transform.position = Vector3.Lerp(cloudCenter,cloudPos_LR,t);
				this.cloudLL.transform.position = Vector3.Lerp(cloudCenter,cloudPos_LL,t);
				
				this.timer += Time.deltaTime * transitionTimeScale;
			}
			else if(cloudUL.activeSelf)
			{
				cloudUL.SetActive(false);
				cloudUR.SetActive(false);
				cloudLR.SetActive(false);
				cloudLL.SetActive(false);
			}
		}
		
		// Closing waits until transitionOutDelay has run down; the countdown itself happens
		// further below.
		if(transitionOut && firstUpdateDone && transitionOutDelay < 0)
		{
			if(!didPlaySound_Out)
			{
				MasterAudio.PlaySound("CloudTransition_Out");
				didPlaySound_Out = true;
			}
			
			if(!cloudUL.activeSelf)
			{
				cloudUL.SetActive(true);
				cloudUR.SetActive(true);
				cloudLR.SetActive(true);
				cloudLL.SetActive(true);
			}
			
			if (t < 1)
			{
				//Interpolate the base transition scale back to its initial value.
				this.curTransitionScale = Mathf.SmoothStep(1.8f,this.initialTransitionScale, this.timer);
				//Move our clouds.
				this.cloudUL.transform.position = Vector3.Lerp(cloudPos_UL,cloudCenter,t);
				this.cloudUR.transform.position = Vector3.Lerp(cloudPos_UR,cloudCenter,t);
				this.cloudLR.transform.position = Vector3.Lerp(cloudPos_LR,cloudCenter,t);
				this.cloudLL.transform.position = Vector3.Lerp(cloudPos_LL,cloudCenter,t);
				
				this.timer += Time.deltaTime * transitionTimeScale;
			}
			else
			{
				// Stays in this branch once t reaches 1, so LoadLevel is called every frame until
				// the scene changes.
				LoadLevel();
			}
		}
		
		if(this.transitionOut)
		{
			this.transitionOutDelay -= Time.deltaTime;
		}
		
		//Set the scale.
		this.cloudUL.transform.localScale = Vector3.one * this.curTransitionScale;
		this.cloudUR.transform.localScale = Vector3.one * this.curTransitionScale;
		this.cloudLR.transform.localScale = Vector3.one * this.curTransitionScale;
		this.cloudLL.transform.localScale = Vector3.one * this.curTransitionScale;

		// Gives a settle time of about 0.6 s before firstUpdateDone lets the clouds move.
		if(startTimer < 0.6)
		{
			startTimer += Time.deltaTime;
		}
		else if(firstUpdateDone == false)
		{
			firstUpdateDone = true;
		}
	}
	
	//Begin the level transition.
	public void FadeOut(string levelname, float a_TransitionOutDelay)
	{
		this.levelToLoad = levelname;
		this.transitionOut = true;
		// Resets the timer so the closing animation starts from t = 0.
		this.timer = 0;
		didPlaySound_Out = false;
		didPlaySound_In = false;
		transitionOutDelay = a_TransitionOutDelay;
	}
	
	//Make transitions a bit snappier if desired.
	public void Hurry()
	{
		if(isHurrying == false)
		{
			// Doubles the speed and cuts the outgoing delay; it runs only once per instance.
			transitionTimeScale = 2f;
			transitionOutDelay = 0.1f;
			isHurrying = true;
		}
	}
	
	//Time to load the level.
	public void LoadLevel()
	{
		Application.LoadLevel(this.levelToLoad);
	}
	
	//This transition is done.
	public void Done()
	{
		
	}
}
