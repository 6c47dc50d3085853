/*
 * Estimates how fast the parent moves by comparing its local position with the one from the
 * previous fixed step. It smooths that value and, depending on isLegacy, feeds it to an Animator
 * float or to a legacy Animation clip's playback speed.
 */
using UnityEngine;

public class SpeedToAnimator : MonoBehaviour {
    Animator anim;
    public bool isLegacy = false;
    Animation animL;

    Vector3 prevPos;

    float speed;
	// Use this for initialization
	void Start () {
        if (isLegacy) {
            animL = GetComponent<Animation>();
        } else {
            anim = GetComponent<Animator>();
        }
        // Every frame compares the parent's local positions.
        prevPos = transform.parent.localPosition;
	}

    void FixedUpdate() {
        speed = Mathf.Lerp(speed, Vector3.Distance(transform.parent.localPosition, prevPos) * Time.deltaTime * 10000, Time.deltaTime); 
        if (isLegacy) {
            animation[animation.clip.name].speed = speed;
        } else {
            anim.SetFloat("speed", speed);
        }
        prevPos = transform.parent.localPosition;

    }
	
}
