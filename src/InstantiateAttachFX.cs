/*
 * On Start, instantiates FXprefab at parentTransform's position and rotation and parents it there.
 * When animEventTriggedEmission is set, each animEvent call emits one particle from every particle
 * system in that instance.
 */
using UnityEngine;

public class InstantiateAttachFX : MonoBehaviour {

	public GameObject FXprefab;
	private GameObject FXInstance;
	private ParticleSystem[] FXInstancePS;
	public Transform parentTransform;
	public bool animEventTriggedEmission;
	
	// Use this for initialization
	void Start () {
		if (FXprefab != null && parentTransform != null) {
			FXInstance = Instantiate(FXprefab, parentTransform.position, parentTransform.rotation) as GameObject;
			
			FXInstance.transform.parent = parentTransform;
			
			// The spawned effect's own systems, wherever parentTransform is.
			if (animEventTriggedEmission)
				FXInstancePS = FXInstance.GetComponentsInChildren<ParticleSystem>();
			
		} else {
			print("No Effect Assigned, or attach transform specified");
		}
	}
	
	void animEvent() {
		// Calls made before Start has run, or after a failed spawn, find FXInstance null and do
		// nothing.
		if (FXInstance != null && animEventTriggedEmission) {
			foreach (ParticleSystem ps in FXInstancePS) {
				ps.Emit(1);
			}
			
		}
	}
}
