/*
 * Drives the animator of a gate node whose unlock depends on a list of other level nodes.
 * DoUnlocks is sent by message from LevelGrid and reads the state of each listed level. Completed
 * levels jump straight to their skip pose, while just-completed ones are queued and animated once
 * m_UnlockDelay runs out. When all levels are complete, the allCompleted flag is set after a
 * delay, or allSkip is set at once. Update counts the two delays down. trailStart and trailStop
 * spawn and stop a trail effect on the attach joint of the last just-completed level, then drop a
 * splash there.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Last level unlock.
/// holds list of levels this requires completeion of
/// when completes it checks and unlocks the final level once ready
/// </summary>
public class LastLevelUnlock : MonoBehaviour {

	/// <summary>
	/// List index i maps to animator parameters named from i+1 and to m_AttachJoints[i].
	/// </summary>
	public List<GameObject> m_Levels;
	public List<GameObject> m_AttachJoints;


	public float m_UnlockDelay;
	public float m_UnlockAllDelay;

	private float m_CurUnlockDelay;
	private float m_CurUnlockAll;
    public GameObject trailFX;
    GameObject trailFXInst;
    public GameObject splashFX;
    private int index;
    private List<int> m_JustCompleted = new List<int>();
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if (m_CurUnlockDelay > 0.0f) {
			m_CurUnlockDelay -= Time.deltaTime;
			if (m_CurUnlockDelay <= 0.0f) {

				Animator anim = transform.GetChild (0).GetComponent<Animator> ();

				for(int i =0; i < m_JustCompleted.Count; ++i){
					// For list index 2 this sets "3Done", matching the +1 offset used for the Skip
					// parameters.
					anim.SetBool (m_JustCompleted[i] + 1+"Done", true);
				} 

			}
		}

		if (m_CurUnlockAll > 0.0f) {
			m_CurUnlockAll -= Time.deltaTime;

			if(m_CurUnlockAll <= 0.0f)
			{
				Animator anim2 = transform.GetChild (0).GetComponent<Animator> ();
				// This animation only plays after its own delay, and DoUnlocks starts that delay
				// only when some level was just completed.
				anim2.SetBool ("allCompleted", true);
			}
		}



	}


	void DoUnlocks(){
		LevelState curLev = GetComponent<LevelNode> ().CurrentLevelState;
		Animator anim = transform.GetChild (0).GetComponent<Animator> ();

		int numComplete = 0, numJustComplete = 0;
		for (int i = 0; i < m_Levels.Count; ++i) {
			LevelNode node = m_Levels[i].GetComponent<LevelNode>();

			//Shortcut to completed if complete
			if(node.CurrentLevelState == LevelState.Completed){
				++numComplete;
				//+1 Since we made a locked first dummy layer/index
				anim.SetBool ((i + 1)+"Skip", true);
			}else if(node.CurrentLevelState == LevelState.JustCompleted){
				++numJustComplete;
				++numComplete;
				m_CurUnlockDelay = m_UnlockDelay;
				m_JustCompleted.Add(i);
                // When several levels were just completed, index keeps the last one, so both trail
                // effects use that level's joint.
                index = i;
			}
		
		}
		
		// Delay? only if is just completed
		if (numJustComplete > 0 && numComplete == m_Levels.Count) {
		
			m_CurUnlockAll = m_UnlockAllDelay;
		
		} else if (numComplete == m_Levels.Count) {
		
			// Every level was already completed on an earlier visit, so the final pose is set at
			// once without animating.
			anim.SetBool ("allSkip", true);
		
		}
	}
    public void trailStart()
    {
        trailFXInst = Instantiate(trailFX, m_AttachJoints[index].transform.position, Quaternion.identity) as GameObject;
        trailFXInst.transform.parent = m_AttachJoints[index].transform;
        print("start trail on " + index);

    }
    public void trailStop()
    {
        print("stop trail");
            trailFXInst.particleSystem.loop = false;
        trailFXInst.particleSystem.Stop();

        GameObject part = Instantiate(splashFX, m_AttachJoints[index].transform.position, Quaternion.identity) as GameObject;

    }

}
