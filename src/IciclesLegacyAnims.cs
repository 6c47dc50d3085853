/*
 * Counts clicks on an icicle and runs a break cycle. Each click below clicksToBreak plays one of
 * two click clips and then returns to idle. The click after that count plays the break clip, then
 * the grow-back clip, then idle, and clicks are ignored until the cycle ends. Along the way it
 * sends PlayFX, Detatch and Attach messages to its own object.
 */
using UnityEngine;
using System.Collections;

public class IciclesLegacyAnims : MonoBehaviour 
{
	public int clicksToBreak = 5;
	bool canClick = true;
	Animation anim;
		
	public string idleName = "T4Icicles_idle";
	public string clicked1Name = "T4Icicles_clicked";
	public string clicked2Name = "T4Icicles_clicked2";
	public string breakName = "T4Icicles_break";
	public string growbackName = "T4Icicles_growback";
	
	AnimationState idleState;
	AnimationState clicked1State;
	AnimationState clicked2State;
	AnimationState breakState;
	AnimationState growbackState;
	
	int clicks;

	void Start () 
	{
		anim = GetComponent<Animation>();
		idleState = anim[idleName];
		clicked1State = anim[clicked1Name];
		clicked2State = anim[clicked2Name];
		breakState = anim[breakName];
		growbackState = anim[growbackName];
	}

	void Update () 
	{
	
	}
	
	public void Clicked()
	{
		if (canClick)
		{
			// With clicksToBreak 5, clicks 0 to 4 each play a click clip, so the sixth click
			// breaks.
			if (clicks < clicksToBreak)
			{
				// This cancels a pending return to idle, so it cannot cut the new clip short.
				StopAllCoroutines();
				// A click that lands once the first clip reports more than a tenth played switches
				// to the second clip.
				if (clicked1State.normalizedTime > 0.1f)
				{
					anim.CrossFade(clicked2Name, 0f);
					gameObject.SendMessage("PlayFX", SendMessageOptions.DontRequireReceiver);
					StartCoroutine(ResetAnim(clicked2State.length, idleName));
				}
				else
				{
					anim.CrossFade(clicked1Name, 0f);
					gameObject.SendMessage("PlayFX", SendMessageOptions.DontRequireReceiver);
					StartCoroutine(ResetAnim(clicked1State.length, idleName));
				}
				
				clicks++;
			}
			else
			{
				StopAllCoroutines();
				// canClick stays false until GrowBackAnim sets it again.
				canClick = false;
				clicks = 0;
				anim.CrossFade(breakName, 0f);
				gameObject.SendMessage("PlayFX", SendMessageOptions.DontRequireReceiver);
				gameObject.SendMessage("Detatch", SendMessageOptions.DontRequireReceiver);
				StartCoroutine(BreakAnim(breakState.length, growbackName));
			}
		}
	}
	
	IEnumerator ResetAnim(float waitTime, string name)
	{
		// The wait ends 0.1 s early, so the 0.1 s crossfade finishes as the clip ends.
		yield return new WaitForSeconds(waitTime - 0.1f);
		anim.CrossFade(name, 0.1f);
	}
	
	IEnumerator BreakAnim(float waitTime, string name)
	{
		yield return new WaitForSeconds(waitTime - 0.1f);
		anim.CrossFade(name, 0.1f);
		gameObject.SendMessage("Attach", SendMessageOptions.DontRequireReceiver);
		// GrowBackAnim starts from inside this coroutine, chaining break, grow-back and idle.
		StartCoroutine(GrowBackAnim(growbackState.length, idleName));
	}
	
	IEnumerator GrowBackAnim(float waitTime, string name)
	{
		yield return new WaitForSeconds(waitTime - 0.1f);
		canClick = true;
		anim.CrossFade(name, 0.1f);
	}
}
