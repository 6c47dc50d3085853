/*
 * Starts the idle at a random time. A click either plays the clicked clip in place of the idle and
 * later fades back, or, when clickIsAdditive is set, plays it additively on layer 1 over the
 * running idle.
 */
using UnityEngine;
using System.Collections;

public class T2StarLegacy : MonoBehaviour 
{
	public string idleName;
	public string clickedName;
	public bool clickIsAdditive = false;
	AnimationState idle;
	AnimationState clicked;

	public float idleBlendTime;
	public float blendInTime = 0.1f;
	public float blendOutTime = 0.5f;
	public bool useRandomTime = true;

	void Start () 
	{
		idle = animation[idleName];
		clicked = animation[clickedName];
		if (clickIsAdditive)
		{
			clicked.layer = 1;
			clicked.blendMode = AnimationBlendMode.Additive;
		}
		// ClampForever holds the last frame until ResetAnim fades out, in the non-additive case.
		clicked.wrapMode = WrapMode.ClampForever;
		
		animation.CrossFade(idleName, 0f);
		if (useRandomTime)
			animation[idleName].time = Random.Range(0f, this.idle.length);
	}
	
	public void Clicked()
	{
		if (!clickIsAdditive)
		{
			// This cancels an earlier pending return, so a repeat click restarts the timing.
			StopAllCoroutines();
			animation.Play(clickedName);
			StartCoroutine(ResetAnim(clicked.length, idleName));
		}
		else
		{
			// The clamped click stays playing at its end, so it is rewound for Play to show it again.
			clicked.time = 0f;
			animation.Play(clickedName);
		}
	}

	IEnumerator ResetAnim(float waitTime, string name)
	{
		// The blend-out is limited so it fits after the blend-in: with blend-out 0.5, blend-in 0.1
		// and a 0.4 s clip, the limit is 0.25, so it waits 0.15 s and fades for 0.25 s.
		float clampedBlendOut = Mathf.Clamp(blendOutTime, 0f, waitTime - blendInTime - 0.05f);

		yield return new WaitForSeconds(waitTime - clampedBlendOut);

		animation.CrossFade(name, clampedBlendOut);
	}
}
