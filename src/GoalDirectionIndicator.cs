/*
 * Spins a foreground object continuously and plays legacy in and out clips for a goal arrow when
 * its visibility changes. Each transition clip is followed by the matching idle clip once its
 * length has elapsed.
 */
using UnityEngine;
using System.Collections;

public class GoalDirectionIndicator : MonoBehaviour {

	public GameObject foreGround;
	
	private bool isVisible;
	private bool prevIsVisible;
	
	private Vector3 fgRot;
	
	private string goalArrowIdleHidden = "GoalArror_idle_hidden";
	private string goalArrowIdle = "GoalArror_idle";
	private string goalArrowIn = "GoalArror_in";
	private string goalArrowOut = "GoalArror_out";
	
	// Use this for initialization
	void Start () {
		fgRot = new Vector3(0f, 0f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		// Repeat keeps the angle in the range 0 to 360 while it turns at -200 degrees per second.
		fgRot.z = Mathf.Repeat(fgRot.z - 200f * Time.deltaTime, 360f);
		foreGround.transform.localRotation = Quaternion.Euler(fgRot);
	}
	
	public void Visible(bool visible) {
		isVisible = visible;
		
		// Only a change acts, so repeated calls with the same value do nothing. prevIsVisible
		// starts false, so a first Visible(false) plays nothing.
		if (isVisible != prevIsVisible) {
			// Stopping the coroutines drops a pending idle switch from the previous transition, so
			// it cannot replace the new clip.
			StopAllCoroutines();
			
			if (isVisible) {
				
				animation.Play(goalArrowIn);
				StartCoroutine(VisToggle(animation[goalArrowIn].length, goalArrowIdle));
				
			} else {
				
				animation.Play(goalArrowOut);
				StartCoroutine(VisToggle(animation[goalArrowOut].length, goalArrowIdleHidden));
				
			}
		}
		
		prevIsVisible = isVisible;
	}
	
	IEnumerator VisToggle(float waitTime, string name) {
		yield return new WaitForSeconds(waitTime);
		animation.Play(name);
	}
}
