using UnityEngine;

// Class is for our little moving background on the menu, so we can see the level in the background.
public class TransformScroller : MonoBehaviour
{
	private float newScrollSpeed;
	
	public float scrollSpeed;
	public bool scrollLeft;
	
	public float rightBound = 30;
	public float leftBound = -10;
	private float verticalCenter = 5;
	
	public bool disableWrap;
	
	private Vector3 startPos;
	private Vector3 newPos;
	private Vector3 scrollOffset;
	
	private Vector3 gridLogicSize = Vector3.zero;
	private Vector3 gridLogicCenter = Vector3.zero;
	
	private void Start() {
		GameObject gLogic = GameObject.Find("GridLogic");
		
		if(gLogic != null)
		{
			// Needs a collider on GridLogic; without that object the vertical centre stays at 5.
			this.verticalCenter = gLogic.collider.bounds.center.y;
		}
		
		this.gridLogicCenter = new Vector3((this.rightBound+this.leftBound)*0.5f,this.verticalCenter,0);
		startPos = transform.localPosition;
		
		// Clamps negative speeds to zero and scales by 0.01 per fixed step, e.g. 50 gives 0.5
		// units per step.
		newScrollSpeed = Mathf.Clamp(scrollSpeed,0,scrollSpeed) * 0.01f;
		
		if(scrollLeft)
		{ 
			newScrollSpeed = newScrollSpeed * -1; 
		}
		
	}
	
	void FixedUpdate()
	{
		// Wraps once the position is a unit past either bound; with wrap disabled it stops there.
		if(startPos.x < leftBound-1)
		{
			if(!disableWrap)
			{
				startPos.x = rightBound;
			}
		}
		else if(startPos.x > rightBound+1)
		{
			if(!disableWrap)
			{
				startPos.x = leftBound;
			}
		}
		else
		{
			startPos.x += newScrollSpeed;
		}
	}
	
	void LateUpdate()
	{
		// We do this in LateUpdate so it gets picked up after the animation updates the object in "Update"
		newPos = startPos ; 
		transform.localPosition = newPos;
	}
 }
