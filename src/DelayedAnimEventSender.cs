/*
 * Waits delay seconds and then fires a single Animator parameter on this object, either setting
 * the bool eventName to true or setting it as a trigger. After that it stops counting.
 */
using UnityEngine;

public class DelayedAnimEventSender : MonoBehaviour {
	
	public float delay = 1f;
	public bool isBool;
	public string eventName = "name";
	private float timer;
	private Animator anim;
	
	private bool hasFired;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		// The check runs before the timer adds this frame's time, so it fires on the first frame
		// after timer passes delay.
		if (timer > delay && !hasFired) {
			if (isBool) {
				anim.SetBool(eventName, true);
			} else {
				anim.SetTrigger(eventName);
			}
			
			hasFired = true;
		}
		
		if (!hasFired) {
			timer += Time.deltaTime;
		}
	}
}
