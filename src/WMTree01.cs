/*
 * Layers a tree's animation. The base idle runs on layer 0, a wind idle on layer 1 is weighted by
 * the newWind of an added WMWind_Legacy component, and two additive click clips on layer 2 play on
 * top of whatever idle mix is showing.
 */
using UnityEngine;

public class WMTree01 : MonoBehaviour 
{
	private WMWind_Legacy windScript;

	public string idleName;
	public string idleWindName;
	public string clickedName;
	public string clicked2Name;
	
	AnimationState idle;
	AnimationState idleWind;
	AnimationState clicked;
	AnimationState clicked2;
	
	public bool useWind = true;

	public float idleSpeed = 1f;
	public float idleWindSpeed = 1f;

	void Start () 
	{
		idle = animation[idleName];
		idle.speed = idleSpeed;
		// Random phases for both idles keep trees out of step.
		animation[idleName].normalizedTime = Random.Range(0f,1f);
		idleWind = animation[idleWindName];
		idleWind.speed = idleWindSpeed;
		animation[idleWindName].normalizedTime = Random.Range(0f,1f);
		idleWind.layer = 1;
		idleWind.weight = 0f;
		clicked = animation[clickedName];
		clicked.layer = 2;
		clicked.wrapMode = WrapMode.ClampForever;
		// Additive blending adds the click's motion to the idles instead of replacing them.
		clicked.blendMode = AnimationBlendMode.Additive;
		clicked2 = animation[clicked2Name];
		clicked2.layer = 2;
		clicked2.wrapMode = WrapMode.ClampForever;
		clicked2.blendMode = AnimationBlendMode.Additive;
		if (useWind)
		{
			windScript = gameObject.AddComponent<WMWind_Legacy>();
			idleWind.enabled = true;
		}
		else idleWind.enabled = false;
	}

	void Update () 
	{
		if (useWind)
		{
			idleWind.weight = windScript.newWind;
		}
	}
	
	public void Clicked()
	{
		// A click that lands once the first click clip reports more than a tenth played switches
		// to the second clip; otherwise the first plays.
		if (clicked.normalizedTime > 0.1f)
		{
			animation.CrossFade(clicked2Name);
		}
		else
		{
			animation.CrossFade(clickedName);
		}
	}
}
