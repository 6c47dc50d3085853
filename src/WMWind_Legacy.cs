/*
 * Turns overlap with another collider into a smoothed wind value, newWind, read by the other
 * scripts. OnTriggerStay records half the width of the other collider's bounds and the XY distance
 * to it. FixedUpdate maps these into a range of 0 to 1 and eases newWind toward that value.
 */
using UnityEngine;

public class WMWind_Legacy : MonoBehaviour 
{
	private float windRadius = 0.0f;
	private Vector3 otherPos;
	private Vector3 thisPos;
	private float dist;
	private float wind;
	
	[HideInInspector]
	public float newWind;

	void Start () 
	{
	}

	void FixedUpdate () 
	{		
		// A radius of 1.5 at distance 0.5 gives 1.0 times 0.5, or 0.5; with no overlap the radius
		// is 0, so the target is 0.
		wind = Mathf.Clamp(windRadius - dist, 0f, 2f) * 0.5f;
		// At a 0.02 s step, newWind moves 1.6 percent of the remaining gap per step.
		newWind = Mathf.Lerp (newWind, wind, 0.8f*Time.deltaTime);
		// OnTriggerStay sets it again before the next step while something overlaps.
		windRadius = 0f;
	}
	
	void OnTriggerStay(Collider other)
	{
		windRadius = other.bounds.size.x * 0.5f;
		otherPos = other.transform.position;
		thisPos = transform.position;
		otherPos.z = 0f;
		thisPos.z = 0f;
		dist = Vector3.Distance(thisPos, otherPos);
	}
}
