/*
 * Flies a fruit effect from where it spawns to the object named "Goal", playing its particles on
 * the way. On arrival it fires the goal's "clicked" trigger once and destroys itself a second
 * later. ResetAtUndo rewinds both timers so the flight can run again.
 */
using UnityEngine;

public class FruitFXToGoal : MonoBehaviour {
	
	private Vector3 goalPos = Vector3.zero;
	private Vector3 startPos = Vector3.zero;
	
	public float speed = 2f;
	private float timer;
	
	public float delay = 0.3f;
	private float delayTimer;
	
	private GameObject goal;
	
	private ParticleSystem[] pSystem;
	
	private Animator goalAnimator;
	private bool goalTriggerHasFired;

	// Use this for initialization
	void Start () {
	
		
		goal = GameObject.Find("Goal");
		goalAnimator = goal.GetComponentInChildren<Animator>();
		
		pSystem = GetComponentsInChildren<ParticleSystem>();
		
		goalPos = goal.transform.position;
		startPos = transform.position;
		
		foreach (ParticleSystem ps in pSystem) {
			ps.Stop();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// The delay timer also grows by speed times frame time, so delay 0.3 with speed 2 waits
		// 0.15 s.
		if (delayTimer > delay) {
			
			
			foreach (ParticleSystem ps in pSystem) {
				if (ps.isStopped) {
					ps.Play(true);
				}
			}
			
			// timer is the fraction of the path. With speed 2 the flight takes 0.5 s, and z stays
			// at the start depth.
			Vector3 toPos = Vector3.Slerp(startPos, goalPos, timer);
			toPos.z = startPos.z;
			transform.position = toPos;
			
			if (timer < 1f) {
				timer += speed * Time.deltaTime;
			} else {
				
				foreach (ParticleSystem ps in pSystem) {
					ps.Stop(true);
				}
				
				if (goalAnimator != null && !goalTriggerHasFired) {
					goalAnimator.SetTrigger("clicked");
					goalTriggerHasFired = true;
				}
				
				Destroy(gameObject, 1f);
			}
		} else {
			// The delay counts up only until the flight begins.
			delayTimer += speed * Time.deltaTime;
		}
	}
	
	public void ResetAtUndo() {
		timer = 0f;
		delayTimer = 0f;
		goalTriggerHasFired = false;
		
		foreach (ParticleSystem ps in pSystem) {
			ps.Play(true);
		}
	}
}
