using UnityEngine;

/// <summary>
/// Spawns FXPrefab where a single new touch or a left click hits this object's collider.
/// </summary>
public class SpawnFXOnClickLocation : MonoBehaviour {
    public GameObject FXPrefab;
    public Vector3 offset = new Vector3(0, 0, -0.1f);
    float yLimit = 8.2f;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Only single-finger touches count, so multi-touch gestures spawn nothing.
        if (Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                Ray tRay;
                RaycastHit tRayHit;


                tRay = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                tRayHit = new RaycastHit();

                // Tests this collider alone, within 100 units, so other colliders in front do not
                // block it.
                if (collider && collider.Raycast(tRay, out tRayHit, 100)) {
                    SpawnFX(tRayHit.point + offset);
                }
            }
        }

        // A tap is also reported as a mouse press, so the mouse counts only while nothing touches.
        if (Input.touchCount == 0 && Input.GetMouseButtonDown(0)) {
            Ray tRay;
            RaycastHit tRayHit;

            tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            tRayHit = new RaycastHit();

            if (collider && collider.Raycast(tRay, out tRayHit, 100)) {
                SpawnFX(tRayHit.point + offset);
            }
        }
	}

    void SpawnFX(Vector3 pos) {
        // Hits at or above yLimit (8.2) are ignored; that case also reaches this log.
        if (FXPrefab != null && pos.y < yLimit) {
            GameObject iObj = Instantiate(FXPrefab, pos, Quaternion.identity) as GameObject;
        } else {
            Debug.Log("Prefab not set");
        }
    }
}
