/*
 * Receiving PlayFX spawns FXprefab at this object's position with no rotation, unparented, or logs
 * a message if no prefab is set.
 */
using UnityEngine;

public class InstantiatePlayFX : MonoBehaviour {

	public GameObject FXprefab;
	
	void PlayFX () {
		if (FXprefab != null) {
			GameObject go = Instantiate(FXprefab, transform.position, Quaternion.identity) as GameObject;
		} else {
			print("No Effect Assigned");
		}
	}
}
