/*
 * Runs a one-time tutorial. If the save data already holds the SwitchTutorialCompleted key, the
 * object is disabled. Otherwise its animated children spawn after 1 second and despawn at the
 * first bird swap, and finishing the level records the key.
 */
using UnityEngine;

public class SwitchBirdTutorial : MonoBehaviour {
	Animation[] anims;
	
	// Use this for initialization
	void Start () {
		
		anims = GetComponentsInChildren<Animation>();
		if(SaveStateManager.Instance().m_ValMap.ContainsKey("SwitchTutorialCompleted"))
		{
			gameObject.SetActive(false);
		}
		else
		{
			foreach(Animation a in anims)
			{
				a.transform.SendMessage("SpawnDelayed", 1.0f, SendMessageOptions.DontRequireReceiver);
			}
			GridLogic gl = FindObjectOfType<GridLogic>();
			GameCameraMovement gcm = FindObjectOfType<GameCameraMovement>().GetComponent<GameCameraMovement>();
			gcm.SwappedBird += DoDespawn;
			gl.GetComponent<GridLogic>().FinnishedLevel += SetCompleted;
		}
	}

	void DoDespawn()
	{
		BroadcastMessage("Despawn");
		FindObjectOfType<GameCameraMovement>().GetComponent<GameCameraMovement>().SwappedBird -= DoDespawn;
	}

	void SetCompleted()
	{
		SaveStateManager.Instance().m_ValMap.Add("SwitchTutorialCompleted", true.ToString());
	}
}
