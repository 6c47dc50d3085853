/*
 * Works like InstantiateAttachFX, except the effect is spawned after delay seconds instead of at
 * Start. After that it emits one particle per system on each animEvent call.
 */
using UnityEngine;

public class InstantiateAttachFXDelay : MonoBehaviour {

	public GameObject FXprefab;
	public float delay;
	private GameObject FXInstance;
	private ParticleSystem[] FXInstancePS;
	public Transform parentTransform;
	public bool animEventTriggedEmission;
	private float timer;
	
	private bool hasTriggered;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// hasTriggered is set even when the prefab or parent is missing, so the spawn is tried
		// only once.
		if (timer > delay && !hasTriggered) {
			if (FXprefab != null && parentTransform != null) {
				FXInstance = Instantiate(FXprefab, parentTransform.position, parentTransform.rotation) as GameObject;
				
				FXInstance.transform.parent = parentTransform;
				
				// Gathers the particle systems of the spawned instance alone.
				if (animEventTriggedEmission)
					FXInstancePS = FXInstance.GetComponentsInChildren<ParticleSystem>();
				
			} else {
				print("No Effect Assigned, or attach transform specified");
			}
			
			hasTriggered = true;
		}
		
		if (!hasTriggered) {
			timer += Time.deltaTime;
		}
	}
	
	void animEvent() {
		// Until the delayed spawn happens, FXInstance is null and animEvent calls are ignored.
		if (FXInstance != null && animEventTriggedEmission) {
			foreach (ParticleSystem ps in FXInstancePS) {
				ps.Emit(1);
			}
			
		}
	}
}
