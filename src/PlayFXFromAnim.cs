/*
 * Plays the assigned effect, including its children, when an animation event passes an index equal
 * to this component's index.
 */
using UnityEngine;

public class PlayFXFromAnim : MonoBehaviour {
    public ParticleSystem effect;
    public int index;
    	// Use this for initialization
	void Start () {
	    
	}

    void animEvent(int eventIndex){
        if (effect != null && eventIndex == index)
        {
            effect.Play(true);
        }
    }
}
