using UnityEngine;

public class LegacyRandomStartClip : MonoBehaviour 
{
	public bool killWhenDone;

	private Animation anims;

	void Start () 
	{
		anims = GetComponent<Animation>();
		
		// The anims will go: 0, 1, 2, 3 and if the random pick is 2, anim will be the 3rd anim in the list, 3.
		int pick = Random.Range(0, animation.GetClipCount());
		
		// This int will be the count of foreach loop.
		int counter = 0;
		
		// The loop runs through every state and starts only the one whose position matches pick.
		foreach(AnimationState state in anims)
		{
			if(counter == pick)
			{
				anims.Play(state.name);
			}
			counter ++;
		}
	}

	void Update () 
	{
		// With killWhenDone, the object is destroyed on the first frame nothing is playing.
		if (killWhenDone && !anims.isPlaying) Object.Destroy(gameObject);
	}
}
