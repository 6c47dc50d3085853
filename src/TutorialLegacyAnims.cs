/*
 * Drives a tutorial prop through spawn, idle and despawn. Spawn plays the spawn clip and switches
 * to the looping idle after the spawn length. SpawnDelayed does the same after a delay. Despawn
 * plays the despawn clip and deactivates the object once it ends. Start sets the wrap modes, then
 * samples and stops the animation.
 */
using UnityEngine;
using System.Collections;

public class TutorialLegacyAnims : MonoBehaviour 
{
	AnimationState spawnState;
	AnimationState idleState;
	AnimationState despawnState;

	public string spawnAnimName = "tutorial_fireTVRemote_spawn";
	public string idleAnimName = "tutorial_fireTVRemote_moveRight";
	public string despawnAnimName = "tutorial_fireTVRemote_despawn";
	public float startDelay = 1f;

	void Start () 
	{
		// Assign each animationState with the correct wrap mode
		spawnState = animation[spawnAnimName];
		spawnState.wrapMode = WrapMode.ClampForever;
		idleState = animation[idleAnimName];
		idleState.wrapMode = WrapMode.Loop;
		despawnState = animation[despawnAnimName];
		despawnState.wrapMode = WrapMode.ClampForever;
		
		// Sample the animation so if you disable it, the anim will have already been set
		animation.Sample();
		animation.Stop();
	}
	
	IEnumerator ResetAnim(float waitTime, string name)
	{
		// The object is activated before the wait, in case it was disabled by an earlier despawn.
		gameObject.SetActive(true);
		yield return new WaitForSeconds(waitTime);
		animation.CrossFade(name, 0f);
	}
	
	IEnumerator SpawnDelay(float waitTime, string name)
	{
		yield return new WaitForSeconds(waitTime);
		animation.CrossFade(name, 0f);
		// After the delay, this runs the same spawn-then-idle chain as Spawn.
		StartCoroutine(ResetAnim(spawnState.length, idleAnimName));
	}
	
	IEnumerator DisableAfterAnim(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// Deactivating the object also stops its running coroutines.
		gameObject.SetActive(false);
	}

	public void Spawn()
	{
		animation.CrossFade(spawnAnimName, 0f);
		StartCoroutine(ResetAnim(spawnState.length, idleAnimName));
	}
	
	public void SpawnDelayed(float delay)
	{
		StartCoroutine(SpawnDelay(delay, spawnAnimName));
	}
		
	public void Despawn()
	{
		animation.CrossFade(despawnAnimName, 0f);
		StartCoroutine(DisableAfterAnim(despawnState.length));
	}
}
