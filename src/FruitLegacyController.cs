/*
 * Drives the fruit's legacy Animation component. Start looks up the clip states and puts both poke
 * clips on layer 1 as additive, so pokes blend over the base spawn or idle motion. StartSpawn
 * plays the spawn clip, crossfades to idle near its end and sends SpawnEffect upward. Hurry
 * cancels that sequence and jumps straight to idle at a given time. Update publishes the idle
 * clip's time in curIdleTime, which can be passed to Hurry.
 */
using UnityEngine;
using System.Collections;

public class FruitLegacyController : MonoBehaviour {
	
	private AnimationState startState;
	private AnimationState spawnState;
	private AnimationState fruitsIdleState;
	private AnimationState clicked1State;
	private AnimationState clicked2State;
	
	public string startStateName = "fruits_spawn_start";
	public string spawnStateName = "fruits_spawn";
	public string fruitsIdleName = "fruits_idle";
	public string clicked1Name = "fruits_poked_add";
	public string clicked2Name = "fruits_poked2_add";
	
	[HideInInspector]
	public float curIdleTime;
	
	private Animation anim;

	// Use this for initialization
	void Start () {
		
		anim = GetComponent<Animation>();
		
		startState = anim[startStateName];
		spawnState = anim[spawnStateName];
		fruitsIdleState = anim[fruitsIdleName];
		clicked1State = anim[clicked1Name];
		clicked1State.layer = 1;
		clicked1State.blendMode = AnimationBlendMode.Additive;
		clicked2State = anim[clicked2Name];
		clicked2State.layer = 1;
		clicked2State.blendMode = AnimationBlendMode.Additive;
	}
	
	// Update is called once per frame
	void Update () {
		curIdleTime = anim[fruitsIdleName].time;
	}
	
	public void Clicked() {
		
		// A poke that comes after the first poke clip is past a tenth of its length switches to
		// the second poke clip.
		if (clicked1State.normalizedTime > 0.1f) {
			anim.CrossFade(clicked2Name);
		} else {
			anim.CrossFade(clicked1Name);
		}
	}
	
	IEnumerator ResetAnim(float waitTime, string name) {
		
		// The crossfade starts half a second early so it completes as the clip ends. The wait is
		// counted from when the clip was queued.
		yield return new WaitForSeconds(waitTime-0.5f);
		anim.CrossFade(name, 0.5f);

	}
	
	public void StartSpawn() {
		StartCoroutine(DelayedSpawnFX(0.25f));
	}
	
	IEnumerator DelayedSpawnFX(float waitTime) {
		
		yield return new WaitForSeconds(0.2f);
		// CompleteOthers queues the spawn clip until the other playing clips have finished.
		anim.CrossFadeQueued(spawnStateName, 0f, QueueMode.CompleteOthers);
		StartCoroutine(ResetAnim(spawnState.length, fruitsIdleName));
		
		
		yield return new WaitForSeconds(waitTime);
		
		SendMessageUpwards("SpawnEffect", SendMessageOptions.DontRequireReceiver);
	}
	
	public void Hurry(float oldTime) {
		
		// The Animation is fetched again because Hurry can run before Start has cached it.
		anim = GetComponent<Animation>();
		
		// This cancels any pending spawn sequence, so its idle crossfade and SpawnEffect message
		// never happen.
		StopAllCoroutines();
		
		anim.Play(fruitsIdleName);
		anim[fruitsIdleName].time = oldTime;
		// Sample applies the pose at oldTime at once instead of on the next animation update.
		anim.Sample();
	}
}
