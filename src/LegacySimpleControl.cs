/*
 * Gives every animation state on this object and its children a random speed within animSpeed and,
 * when useRandomStartTime is set, a random normalized start point within randomRange, so copies do
 * not move in step.
 */
using UnityEngine;

public class LegacySimpleControl : MonoBehaviour 
{
	public Vector2 animSpeed = new Vector2(.8f, 1.2f);

	public bool useRandomStartTime = true;
	public Vector2 randomRange = new Vector2(0.0f, 1.0f);
	
	private Animation[] anims;

	void Start () 
	{
		anims = GetComponentsInChildren<Animation>();
		foreach(Animation anim in anims)
		{
			foreach(AnimationState state in anim)
			{
				state.speed = Random.Range(animSpeed.x, animSpeed.y);
				if (useRandomStartTime)
					state.normalizedTime  = Random.Range(randomRange.x, randomRange.y);
			}
		}
	}
}
