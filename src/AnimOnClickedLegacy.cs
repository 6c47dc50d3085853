/*
 * Turns a touch or mouse click on this object's collider into a "Clicked" message sent to its own
 * components, such as FruitLegacyController.Clicked. Touch is polled in Update with a ray from the
 * main camera. Mouse input arrives through the collider mouse callbacks. Every path only raises
 * setTrigger, and LateUpdate sends the message at most once per frame and then clears the flag.
 */
using UnityEngine;

public class AnimOnClickedLegacy : MonoBehaviour {
	
	public int layerIndex;
	
	public bool useOnMouseDown;
	public bool useOnMouseOver;
	
	private bool setTrigger;
	private bool canTrigger = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.touchCount == 1) {
			
			// Without useOnMouseDown a touch counts only on the frame it begins; with it, any
			// frame the finger moves over the collider counts.
			if (!useOnMouseDown) {
				if (Input.GetTouch(0).phase == TouchPhase.Began) {

					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
					RaycastHit hit = new RaycastHit();
					
					// The ray is tested against this object's collider alone, out to 100 units, so
					// other colliders in front do not block it.
					if (collider && collider.Raycast(ray, out hit, 100))
					{
						setTrigger = true;
					}
				}
			} else {
				if (Input.GetTouch(0).phase == TouchPhase.Moved) {

					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
					RaycastHit hit = new RaycastHit();
					
					if (collider && collider.Raycast(ray, out hit, 100))
					{
						setTrigger = true;
					} else {
						canTrigger = true;
					}
				}
			}
		}
	}
	
	void OnMouseDown() {
		setTrigger = true;
	}
	
	void OnMouseUp() {
		canTrigger = true;
	}
	
	void OnMouseExit() {
		canTrigger = true;
	}
	
	void OnMouseOver() {
		// This and the check below run on every frame the pointer rests on the collider, so
		// holding the button or just hovering repeats the message each frame.
		if (useOnMouseDown && Input.GetMouseButton(0)) {
			setTrigger = true;
		}
		
		if (useOnMouseOver) {
			setTrigger = true;
		}
	}
	
	void LateUpdate () {
		
		if (setTrigger) {
			transform.SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
			setTrigger = false;
		}
	}
}
