/*
 * Hides all child markers, then with a one-in-spawnChanceOneIn chance spawns a steamboat at one
 * random marker's position and rotation, without parenting it. It uses PrefabToSpawnLeft when the
 * marker's name contains Left, and keeps the instance's Animator.
 */
using UnityEngine;

public class WMSteamboatManager : MonoBehaviour
{
    public GameObject PrefabToSpawn;
    public GameObject PrefabToSpawnLeft;
    public Vector2 timeDelayRange = new Vector2(1, 5);
    public int spawnChanceOneIn = 3;

    private int steamBoatToUse;
    private float timeLeft;
    private bool hasTriggered;
    private Animator activeSteamboatAnim;
    private GameObject prefabInstance;
    private Vector3 spawnPos = Vector3.zero;
    // Use this for initialization

    void Start() {
        timeLeft = Random.Range(timeDelayRange.x, timeDelayRange.y);
        foreach (Transform child in transform) {
            child.gameObject.SetActive(false);
        }
        // Integer Random.Range excludes its upper bound, so this draws 1 to spawnChanceOneIn; e.g.
        // 3 gives a one-in-three chance.
        if (Random.Range(1, spawnChanceOneIn + 1) == 1) {
            // Draws one of the child markers, 0 to childCount-1.
            steamBoatToUse = Random.Range(0, transform.childCount);
            int i = 0;
            foreach (Transform child in transform) {
                if (i == steamBoatToUse) {
                    // string.Contains matches case-sensitively, so only names with Left spelled
                    // exactly this way pick PrefabToSpawnLeft.
                    if (child.name.Contains("Left")) {
                        prefabInstance = Instantiate(PrefabToSpawnLeft, child.transform.position, child.transform.rotation) as GameObject;
                    } else {
                        prefabInstance = Instantiate(PrefabToSpawn, child.transform.position, child.transform.rotation) as GameObject;
                    }
                    activeSteamboatAnim = prefabInstance.gameObject.GetComponent<Animator>();
                }
                i++;
            }
        }
    }

    // Update is called once per frame
    void Update() {
    }
}
