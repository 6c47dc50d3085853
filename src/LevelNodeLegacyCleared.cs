/*
 * Animates a locked level node. The locked idle plays from a random point, and the windy cleared
 * idle and its clicked variant sit on layer 1, weighted by the wind value. A click plays the windy
 * clicked clip when wind is at least 0.5, and the locked clicked clip otherwise, then crossfades
 * back to the matching idle. LevelNodeSwitch swaps which of Object1 and Object2 is active.
 */
using UnityEngine;
using System.Collections;

public class LevelNodeLegacyCleared : MonoBehaviour 
{
	private WMWind_Legacy windScript;

	public Transform Object1;	
	public Transform Object2;	
	
	public bool useWind = true;
	
	public string locked_idleName;
	public string cleared_idle_windyName;
	public string locked_idle_clickedName;
	public string cleared_idle_windy_clickedName;
	
	AnimationState locked_idle;
	AnimationState cleared_idle_windy;
	AnimationState locked_idle_clicked;
	AnimationState cleared_idle_windy_clicked;
	
	Animation anim;

	void Start () 
	{
		anim = GetComponent<Animation>();
		
		locked_idle = animation[locked_idleName];
		locked_idle.weight = 1f;
		anim.Play(locked_idleName);
		// A random phase keeps neighbouring nodes out of step.
		locked_idle.normalizedTime  = Random.Range(0f, 1f);
		locked_idle_clicked = animation[locked_idle_clickedName];
		locked_idle_clicked.weight = 0f;
		cleared_idle_windy = animation[cleared_idle_windyName];
		cleared_idle_windy.layer = 1;
		cleared_idle_windy.weight = 0f;
		cleared_idle_windy_clicked = animation[cleared_idle_windy_clickedName];
		cleared_idle_windy_clicked.layer = 1;
		cleared_idle_windy_clicked.weight = 0f;
		if (useWind)
		{
			windScript = gameObject.AddComponent<WMWind_Legacy>();
			cleared_idle_windy.enabled = true;
			cleared_idle_windy_clicked.enabled = true;
		}
		else
		{
			cleared_idle_windy.enabled = false;
			cleared_idle_windy_clicked.enabled = false;
		}
	}

	void Update () 
	{
		if (useWind)
		{
			// Both layer-1 states follow newWind; at 0 the base layer shows alone.
			cleared_idle_windy.weight = windScript.newWind;
			cleared_idle_windy_clicked.weight = windScript.newWind;
		}
	}
	
	public void Clicked()
	{		
		StopAllCoroutines();
	
		// useWind is tested first, so windScript is only read when it was added.
		if (useWind && windScript.newWind >= 0.5f)
		{
			anim.CrossFadeQueued(cleared_idle_windy_clickedName, 0.05f, QueueMode.PlayNow);
			StartCoroutine(ResetAnim(cleared_idle_windy_clicked.length, cleared_idle_windyName));
		}
		else
		{
			anim.CrossFadeQueued(locked_idle_clickedName, 0.05f, QueueMode.PlayNow);
			StartCoroutine(ResetAnim(locked_idle_clicked.length, locked_idleName));
		}
	}
	
	IEnumerator ResetAnim(float waitTime, string name)
	{
		// The wait is 0.3 s shorter than the clip, so the 0.3 s crossfade ends as the clip does.
		yield return new WaitForSeconds(waitTime - 0.3f);
		animation.CrossFade(name, 0.3f);
	}
	
	void LevelNodeSwitch()
	{
		// Each object is flipped on its own, so one active and one inactive object trade places.
		Object1.gameObject.SetActive(!Object1.gameObject.activeSelf);
		Object2.gameObject.SetActive(!Object2.gameObject.activeSelf);
	}
}
