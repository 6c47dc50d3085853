/*
 * Runs a node's clearing sequence on start. After clearedDelay it plays the cleared clip; fxOffset
 * later it sends PlayFX and swaps Object1 and Object2; near the clip's end it crossfades back to
 * the locked idle. isClearing blocks clicks and holds windWeight while this runs. Afterwards
 * windWeight ramps from 0 to 1 and scales the wind weight of the layer-1 states. Clicks then
 * behave as on a cleared node, using windAmount.
 */
using UnityEngine;
using System.Collections;

public class LevelNodeLegacyClearing : MonoBehaviour 
{
	private WMWind_Legacy windScript;
	/// <summary>
	/// ClearedAnim sets this before its first wait and clears it 0.3 s after crossfading back.
	/// </summary>
	private bool isClearing = false;
	private float windWeight;
	private float windAmount;

	public Transform Object1;	
	public Transform Object2;	

	public bool useWind = true;
	public float clearedDelay = 0.5f;
	public float fxOffset = 0.3f;
	
	public string locked_idleName;
	public string cleared_idle_windyName;
	public string locked_idle_clickedName;
	public string cleared_idle_windy_clickedName;
	public string clearedName;
	
	AnimationState locked_idle;
	AnimationState cleared_idle_windy;
	AnimationState locked_idle_clicked;
	AnimationState cleared_idle_windy_clicked;
	AnimationState cleared;
	
	Animation anim;

	void Start () 
	{
		anim = GetComponent<Animation>();
		
		cleared = animation[clearedName];
		locked_idle = animation[locked_idleName];
		locked_idle.weight = 1f;
		anim.Play(locked_idleName);
		locked_idle.normalizedTime  = Random.Range(0f, 1f);
		locked_idle_clicked = animation[locked_idle_clickedName];
		locked_idle_clicked.weight = 0f;
		cleared_idle_windy = animation[cleared_idle_windyName];
		cleared_idle_windy.layer = 1;
		// When useWind is off, this state stays disabled, so its weight of 1 has no effect.
		cleared_idle_windy.weight = 1f;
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
		
		// The cleared clip's length times the sequence, and locked idle is the state it returns
		// to.
		StartCoroutine(ClearedAnim(cleared.length, locked_idleName));
	}

	void Update () 
	{
		if (!isClearing && windWeight < 1f)
		{
			// The weight rises by deltaTime per frame, so it goes from 0 to 1 in about one second.
			windWeight = Mathf.Clamp(windWeight + (1f * Time.deltaTime),0f,1f);
		}
		
		if (useWind)
		{
			// With windWeight 0.5 and newWind 0.8 the amount is 0.4, under the 0.5 click
			// threshold, so the locked clicked clip plays.
			windAmount = windScript.newWind * windWeight;
			cleared_idle_windy.weight = windAmount;
			cleared_idle_windy_clicked.weight = windAmount;
		}
	}
	
	public void Clicked()
	{		
		if (!isClearing)
		{
			// Stopping coroutines only while not clearing keeps clicks from cancelling ClearedAnim
			// and FXAndModelSwap.
			StopAllCoroutines();
		
			if (useWind && windAmount >= 0.5f)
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
	}
	
	IEnumerator ResetAnim(float waitTime, string name)
	{
		yield return new WaitForSeconds(waitTime - 0.3f);
		animation.CrossFade(name, 0.3f);
	}
	
	IEnumerator ClearedAnim(float waitTime, string name)
	{
		isClearing = true;
		yield return new WaitForSeconds(clearedDelay);
		anim.CrossFadeQueued(clearedName, 0.05f, QueueMode.PlayNow);
		// The effect runs in its own coroutine, so the swap happens fxOffset into the cleared clip
		// while this one keeps waiting.
		StartCoroutine(FXAndModelSwap(fxOffset));
		yield return new WaitForSeconds(waitTime - 0.3f);
		animation.CrossFade(name, 0.3f);
		yield return new WaitForSeconds(0.3f);
		// The sequence takes clearedDelay plus the clip length before clicks and the wind ramp
		// resume.
		isClearing = false;
	}
	
	IEnumerator FXAndModelSwap(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		transform.SendMessage("PlayFX", SendMessageOptions.DontRequireReceiver);
		LevelNodeSwitch();
	}
	
	void LevelNodeSwitch()
	{
		Object1.gameObject.SetActive(!Object1.gameObject.activeSelf);
		Object2.gameObject.SetActive(!Object2.gameObject.activeSelf);
	}
}
