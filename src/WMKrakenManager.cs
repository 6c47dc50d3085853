/*
 * Hides all child markers, then with a one-in-spawnChanceOneIn chance spawns the prefab at one
 * randomly chosen marker's position and rotation, without parenting it. After a random delay from
 * timeDelayRange it sets the spawned Animator's surface trigger.
 */
using UnityEngine;

public class WMKrakenManager : MonoBehaviour {

    public GameObject PrefabToSpawn;
    public Vector2 timeDelayRange=new Vector2(1, 5);
    public int spawnChanceOneIn = 3;

    private bool willSurface;
    private int krakenToUse;
    private float timeLeft;
    private bool hasTriggered;
    private Animator activeKrakenAnim;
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
            willSurface = true;
            krakenToUse = Random.Range(0, transform.childCount);
            int i = 0;
            foreach (Transform child in transform) {
                if (i == krakenToUse) {
                    prefabInstance = Instantiate(PrefabToSpawn, child.transform.position, child.transform.rotation) as GameObject;
                    activeKrakenAnim = prefabInstance.gameObject.GetComponent<Animator>();
                }
                i++;
            }
        }
    }

    // Update is called once per frame
    void Update() {
        if (willSurface) {
            if (timeLeft > 0) {
                timeLeft -= Time.deltaTime;
            } else {
                // hasTriggered makes the trigger fire only once, even though the timer stays at or
                // below zero on later frames.
                if (!hasTriggered) {
                    hasTriggered = true;
                    activeKrakenAnim.SetTrigger("surface");
                }
            }
        }
    }
}
