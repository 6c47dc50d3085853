using UnityEngine;

public class FollowTransformWithOffset : MonoBehaviour {

	public Transform transformToFollow;
	public Vector3 offset = new Vector3(0f, 0f, 1f);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// When no target is set the object stays where it last was.
		if (transformToFollow != null) {
			// The offset is in world space, so it ignores the target's rotation.
			transform.position = transformToFollow.position + offset;
			transform.rotation = transformToFollow.rotation;
			transform.localScale = transformToFollow.localScale;
		}
	
	}
}
