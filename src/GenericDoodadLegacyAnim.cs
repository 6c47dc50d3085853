using UnityEngine;
using System.Collections;

public class GenericDoodadLegacyAnim : MonoBehaviour {

	public string idleName;
	public string idle2Name;
	public string clickedName;
	public string clicked2Name;
	
	AnimationState idle;
	AnimationState idle2;
	AnimationState clicked;
	AnimationState clicked2;

	public float idleBlendTime;
	public float blendInTime = 0.1f;
	public float blendOutTime = 0.5f;
	public bool useRandomTime = true;
	public bool useIdle2;
	public bool useRandomStartIdle;
	public float idle1Speed = 1f;
	public float idle2Speed = 1f;
	public bool sendEventOnClick;
	public int eventIndex;
	public string eventName = "animEvent";

	bool clickIsPlaying = false;
	int curClickAnim = 0;
	public bool lockedWhenClicked;

	void Start () 
	{
		// With a single idle there is no second clip to pick from, so the random start is turned
		// off here rather than guarded later.
		if (!useIdle2) useRandomStartIdle = false; //Can't have only one idle and still pick a random idle to start.
		
		// Each lookup is wrapped so a blank or unknown clip name leaves that state null instead of
		// stopping Start; later code that touches a null state will still throw.
		try { idle = animation[idleName]; } catch (System.Exception e) {}
		try { idle2 = animation[idle2Name]; } catch (System.Exception e) {}
		try { 
			clicked = animation[clickedName]; 
			// Both idle speeds sit inside the clicked block; a doodad with one idle has no second
			// to set.
			idle.speed = idle1Speed;
			if (idle2 != null) idle2.speed = idle2Speed;
			// ClampForever holds the last click frame until ResetAnim fades back, so no snap to
			// the bind pose shows between clip end and blend.
			clicked.wrapMode = WrapMode.ClampForever;
		} catch (System.Exception e) {}
		try { clicked2 = animation[clicked2Name]; clicked2.wrapMode = WrapMode.ClampForever; } catch (System.Exception e) {}
		
		if (useRandomStartIdle)
		{
			// Values 0 to 4 pick the first idle and 5 to 9 the second, an even split.
			int roll = Random.Range(0,10);
			if (roll < 5)
			{
				animation.CrossFade(idleName, 0f);
				if (useRandomTime)
					animation[idleName].time = Random.Range(0f, this.idle.length);
			}
			else
			{
				animation.CrossFade(idle2Name, 0f);
				if (useRandomTime)
					animation[idle2Name].time = Random.Range(0f, this.idle2.length);
			}
		}
		else
		{
			animation.CrossFade(idleName, 0f);
			if (useRandomTime)
				animation[idleName].time = Random.Range(0f, this.idle.length);
		}
	}

	void Update () 
	{
		//If we're using 2 idles
		if (useIdle2)
		{
			// Each idle hands over to the other near its end, so two idles alternate back and
			// forth.
			if (idle.normalizedTime >= 0.99f)
			{
				animation.CrossFade(idle2Name, idleBlendTime);
			}
			
			if (idle2.normalizedTime >= 0.99f)
			{
				animation.CrossFade(idleName, idleBlendTime);
			}
		}
	}
	
	public void Clicked()
	{
		// With lockedWhenClicked set, a tap during a click clip is ignored until ResetAnim clears
		// the flag.
		if (clickIsPlaying && lockedWhenClicked)
		{
			return;
		}

		// Stopping the pending reset keeps an older coroutine from fading to idle partway through
		// the new click.
		StopAllCoroutines();
		// Clicks alternate between the two click clips when a second tap lands while the first is
		// still playing; after a reset, or with no second clip, the first clip plays again.
		if (curClickAnim != 1 || clicked2 == null)
		{
			animation.CrossFadeQueued(clickedName, blendInTime, QueueMode.PlayNow);
			StartCoroutine(ResetAnim(clicked.length, idleName));
			clickIsPlaying = true;
			curClickAnim = 1; // Set this event as playing
		}
		else
		{
			animation.CrossFadeQueued(clicked2Name, blendInTime, QueueMode.PlayNow);
			StartCoroutine(ResetAnim(clicked2.length, idleName));
			clickIsPlaying = true;
			curClickAnim = 2; // Set this event as playing
		}
		if (sendEventOnClick)
		{
			transform.SendMessage(eventName, eventIndex, SendMessageOptions.DontRequireReceiver);
		}
	}

	IEnumerator ResetAnim(float waitTime, string name)
	{
		// Blend-out is capped so it starts after the blend-in plus 0.05 s; for a 1 s clip, 0.1 s
		// in and 0.5 s out, the fade starts at 0.5 s. A clip shorter than blendInTime + 0.05 s
		// gives a max below zero.
		float clampedBlendOut = Mathf.Clamp(blendOutTime, 0f, waitTime - blendInTime - 0.05f);

		yield return new WaitForSeconds(waitTime - clampedBlendOut);

		animation.CrossFade(name, clampedBlendOut);

		clickIsPlaying = false;
		curClickAnim = 0; // There are no more events playing
	}
}
