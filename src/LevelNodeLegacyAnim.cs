/*
 * Plays a level node's cleared state: once the cleared clip passes 90 percent, it crossfades to
 * the cleared idle. When useWind is set, it adds a WMWind_Legacy component and drives the windy
 * idle's weight on layer 1 from that component's newWind every frame.
 */
using UnityEngine;

public class LevelNodeLegacyAnim : MonoBehaviour 
{
	private WMWind_Legacy windScript;

	public bool useWind = true;
	
	public string clearedName;
	public string clearedIdleName;
	public string clearedIdleWindyName;
	public string clearedIdleWindyClickedName;
	public string lockedIdleName;
	public string lockedIdleClickedName;
	public string unlockedName;
	public string hiddenIdleName;
	
	AnimationState cleared;
	AnimationState clearedIdle;
	AnimationState clearedIdleWindy;
	AnimationState clearedIdleWindyClicked;
	AnimationState lockedIdle;
	AnimationState lockedIdleClicked;
	AnimationState unlocked;
	AnimationState hiddenIdle;

	void Start () 
	{
		clearedIdleWindy = animation[clearedIdleWindyName];
		if (useWind)
		{
			windScript = gameObject.AddComponent<WMWind_Legacy>();
			clearedIdleWindy.enabled = true;
		}
		else clearedIdleWindy.enabled = false;
		// On layer 1 the windy idle blends over the base layer; weight 0 keeps it hidden until
		// wind rises.
		clearedIdleWindy.layer = 1;
		clearedIdleWindy.weight = 0f;
	}

	void Update () 
	{
		// This runs every frame, so the crossfade is issued again on each frame while the cleared
		// clip stays above 0.9.
		if (animation[clearedName].normalizedTime > 0.9f)
		{
			animation.CrossFade(clearedIdleName, 0.1f);
		}
		
		if (useWind)
		{
			clearedIdleWindy.weight = windScript.newWind;
		}
	}
	
	public void Clicked()
	{
		animation.CrossFade(clearedIdleWindyClickedName);
	}
}
