/*
 * Builds a pool of ten rainbow instances under this object and shows them in turn on a random
 * timer, each at a new angle, sometimes followed quickly by a second one. Outside the title screen
 * it listens for GridLogic's FinnishedLevel event. startDelay seconds after that event it switches
 * to shorter waits, more doubles and a faster scroll, and from then on each spawn shortens the
 * waits further.
 */
using UnityEngine;

public class T6RainbowScript : MonoBehaviour {

    public GameObject rainbowPrefab;
    public bool isTitleScreen;

    public Vector2 rainbowSpawnTimerSpan = new Vector2(1, 2);
    public float rainbowRotationSpeed = 1;
    public int doubleRainbowChancePercent = 10;
    public Vector2 doubleRainbowSpawnOffsetTime = new Vector2(0.2f, 0.8f);
    public float doubleRainBowMinWait = 5f, startDelay = 5f;

    private float startTimer;
    private bool hasStarted;
    private GameObject[] rainbows;
    private int curRainbowIndex, rainbowCount = 10;
    private float rainbowSpawnTime;
    private float doubleRainbowTimer;
    private float doubleRainbowSpawnOffset;
    private float doubleRainbowSpawnOffsetTimer;
    private bool doubleRainBow;
    private float prevRainbowRot;
    private float speed = 0.1f;
    private float spawnSpeed = 1f;

    private bool levelIsDone;
	// Use this for initialization
	void Start () {
        if (!isTitleScreen) {
            GameObject.Find("GridLogic").GetComponent<GridLogic>().FinnishedLevel += LevelDone;
        }
        doubleRainbowSpawnOffset = Random.Range(doubleRainbowSpawnOffsetTime.x, doubleRainbowSpawnOffsetTime.y);
        rainbowSpawnTime = Random.Range(rainbowSpawnTimerSpan.x, rainbowSpawnTimerSpan.y);
        rainbows = new GameObject[rainbowCount];
        int i = 0;
        Vector3 tempPos = transform.position;
        Quaternion tempRot = transform.rotation;
        prevRainbowRot = Random.Range(0f, 360f);
        // foreach only counts the ten empty slots, and i indexes the writes; each copy sits 2
        // units lower in z than the one before, e.g. the fourth at z minus 6.
        foreach (GameObject rainbow in rainbows) {
            Vector3 spawnPos = tempPos;
            spawnPos.z -= (i * 2);
            rainbows[i] = Instantiate(rainbowPrefab, spawnPos, tempRot) as GameObject;
            // Each new angle is 60 to 200 degrees past the previous one, wrapped into 0–360, so
            // consecutive rainbows differ by at least 60 degrees; e.g. 300 plus 100 gives 40.
            var rot = Mathf.Repeat(Random.Range(prevRainbowRot + 60f, prevRainbowRot + 200f), 360f);
            prevRainbowRot = rot;
            rainbows[i].transform.localRotation = Quaternion.Euler(0, 0, prevRainbowRot);
            rainbows[i].transform.parent = transform;
            rainbows[i].SetActive(false);
            i++;
        }
        rainbows[curRainbowIndex].SetActive(true);
	}

    void Update() {
        // Once finish mode is on, spawnSpeed grows by 0.1 per spawn, so the countdown runs ever
        // faster.
        rainbowSpawnTime -= Time.deltaTime * spawnSpeed;
        doubleRainbowTimer += Time.deltaTime;
        if (rainbowSpawnTime <= 0) {
            RainbowSpawn();
            // Random.Range(0, 100) yields 0–99 and the test uses <=, so a chance of 10 hits on 11
            // of 100 values; a double also needs doubleRainBowMinWait seconds since the last
            // double.
            if (Random.Range(0, 100) <= doubleRainbowChancePercent && doubleRainbowTimer > doubleRainBowMinWait) {
                doubleRainbowSpawnOffset = Random.Range(doubleRainbowSpawnOffsetTime.x, doubleRainbowSpawnOffsetTime.y);
                doubleRainBow = true;
            }
            if (hasStarted) {
                rainbowSpawnTimerSpan = new Vector2(0.3f, 1);
                spawnSpeed += 0.1f;
            }
            rainbowSpawnTime = Random.Range(rainbowSpawnTimerSpan.x, rainbowSpawnTimerSpan.y);
        }

        if (doubleRainBow) {
            doubleRainbowSpawnOffsetTimer += Time.deltaTime;
            if (doubleRainbowSpawnOffsetTimer > doubleRainbowSpawnOffset) {
                RainbowSpawn();
                doubleRainBow = false;
                doubleRainbowTimer = 0;
                doubleRainbowSpawnOffsetTimer = 0;
            }
        }

        // Every pooled rainbow keeps turning, including inactive ones, so a reused rainbow resumes
        // from its drifted angle until RainbowSpawn re-angles it.
        foreach (GameObject go in rainbows) {
            Vector3 rot = go.transform.localEulerAngles;
            rot.z += rainbowRotationSpeed * Time.deltaTime;
            go.transform.localRotation = Quaternion.Euler(rot);
        }

        if (levelIsDone && !hasStarted) {
            if (startTimer > startDelay) {
                SetLevelDoneParams();
            }
            startTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Steps round-robin through the pool, wrapping from 9 back to 0, so the oldest rainbow is
    /// reused. It sets the scroll speed directly and also as the eased target.
    /// </summary>
    void RainbowSpawn() {
        curRainbowIndex += 1;
        if (curRainbowIndex > rainbowCount - 1) {
            curRainbowIndex = 0;
        }

        var rot = Mathf.Repeat(Random.Range(prevRainbowRot + 60f, prevRainbowRot + 200f), 360f);
        prevRainbowRot = rot;
        rainbows[curRainbowIndex].transform.localRotation = Quaternion.Euler(0, 0, rot);
        rainbows[curRainbowIndex].SetActive(true);
        rainbows[curRainbowIndex].GetComponent<UVScroller>().uScroll = speed;
        rainbows[curRainbowIndex].SendMessage("newSpeedU", speed, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Runs once, because hasStarted keeps Update from calling it again; the 0.35 speed reaches
    /// every pooled rainbow only as a target that UVScroller eases toward.
    /// </summary>
    void SetLevelDoneParams() {
        doubleRainBowMinWait = 1f;
        doubleRainbowSpawnOffsetTime = new Vector2(0.2f, 0.7f);
        rainbowSpawnTimerSpan = new Vector2(0.3f, 1);
        rainbowSpawnTime = Random.Range(rainbowSpawnTimerSpan.x, rainbowSpawnTimerSpan.y);
        doubleRainbowChancePercent = 50;
        int i = 0;
        foreach (GameObject eRainbow in rainbows) {
            speed = 0.35f;
            rainbows[i].SendMessage("newSpeedU", speed, SendMessageOptions.DontRequireReceiver);
            i++;
        }
        hasStarted = true;
    }

    void LevelDone() {
        levelIsDone = true;
    }
}
