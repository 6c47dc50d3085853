/*
 * Copies the Animator's SquashBeak bool into a squashWeight float of 0 or 1. On each frame where
 * the weight changes from the previous frame, it fires squashIn or squashOut once.
 */
using UnityEngine;

public class SnakeHeadAnimatorControl : MonoBehaviour {
    Animator anim;
    AnimatorStateInfo layer1, layer2;
    float squashWeight, prevSquashWeight;

	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(anim != null){
            if (anim.GetBool("SquashBeak")) {
                squashWeight = 1;
            } else {
                squashWeight = 0;
            }

            anim.SetFloat("squashWeight", squashWeight);

            // prevSquashWeight starts at 0, so a bool that begins false fires no squashOut.
            if (squashWeight <= 0 && squashWeight != prevSquashWeight) {
                anim.SetTrigger("squashOut");
            }
            if (squashWeight >= 1 && squashWeight != prevSquashWeight) {
                anim.SetTrigger("squashIn");
            }
        }
        prevSquashWeight = squashWeight;
	}
}
