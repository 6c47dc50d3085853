/*
 * On an UndoEffect message or call, spawns m_Effect and reparents it to the Undo transform found
 * from this object.
 */
using UnityEngine;

public class TriggerEffectOnUndo : MonoBehaviour {

	public GameObject m_Effect;

	void UndoEffect()
	{
		Transform parent = Utility.RecurseFind("Undo", transform);
		GameObject spawned = (GameObject)Instantiate(m_Effect);
		Utility.ReparentNoFuck(spawned.transform, parent.transform);
	}
}
