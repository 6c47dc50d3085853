/*
 * Runs the closing sequence of the final level. Start subscribes LevelDone to
 * GridLogic.FinnishedLevel, which only sets a flag. Update then waits startDelay seconds and calls
 * SetLevelDoneParams. That call turns on the emitter, instantiates the screen fader and sound, and
 * sets hasStarted. From then on fruit is spawned toward outDir at a rising rate, and after
 * planeDelay the white plane slides along negative z.
 */
using UnityEngine;

public class FinalLevelFruitSpawner : MonoBehaviour {

	public float newTimBetweenSpawns;
	private float timer;
	public float timeBetweenSpawns = 3f;
	public float fruitSpeed = 100f;
	
	public GameObject[] fruits;
	public Transform baseRot;
	public Transform outDir;
	
	public Transform whitePlane;
	private float levelDoneTimer;
	private Vector3 whitePlaneStartPos;
	private bool levelIsDone;
	
	public GameObject fruitEmitterGO;
	
	private int spawnedCount;
	
	private float startTimer;
	
	private bool hasStarted;
	private float planeDelay = 3.5f;
	private Vector3 whitePlaneSpeed = new Vector3(0f, 0f, 0f);
	public float fadeToWhiteDelay = 5.5f;
	public float startDelay = 5f;
	
	public GameObject screenFader;
	
	public GameObject sfx_finalLevelFinished;

	// Use this for initialization
	void Start () {
		
		GameObject.Find("GridLogic").GetComponent<GridLogic>().FinnishedLevel += LevelDone;
		
		whitePlaneStartPos = whitePlane.transform.localPosition;
		
		fruitEmitterGO.SetActive(false);
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// The spawn timer runs from the start of the level, but fruit appears only after
		// hasStarted. The count kept before that is reset in SetLevelDoneParams.
		if (timer >= timeBetweenSpawns) {
			spawnedCount ++;
			if (hasStarted) {
				GameObject fruit = Instantiate(fruits[Random.Range(0, fruits.Length)], baseRot.position, baseRot.rotation) as GameObject;
				fruit.GetComponent<FinalLevelFruitMover>().Velocity((outDir.position - baseRot.position).normalized * fruitSpeed);
			}
			timer = 0f;
		}
		
		if (hasStarted) {
			if (levelDoneTimer >= planeDelay) {
				Vector3 dir = new Vector3(0f, 0f, 0f);
				// The plane speeds up as it gets farther from its start, adding -0.005 per unit of
				// distance on top of the fixed -3.2. Both are applied per frame, not per second.
				float speedup = Vector3.Distance(whitePlaneStartPos, whitePlane.localPosition) * -0.005f;
				dir.z = speedup;
				Vector3 gotoPos = whitePlane.localPosition + whitePlaneSpeed + dir;
				
				// The move is skipped once the next position would reach z -567, which leaves the
				// plane just short of that depth.
				if (gotoPos.z > -567f) {
					whitePlane.localPosition = gotoPos;
				}
			}
		}
		
		if (hasStarted && spawnedCount > 0) {
			// The spawn interval shrinks with each spawn. With 0.4 as the base, 4 spawns give 0.1
			// s and 8 or more give the 0.05 s floor. Until the first spawn after the reset,
			// spawnedCount is 0 and the interval stays at 0.4.
			timeBetweenSpawns = Mathf.Clamp(newTimBetweenSpawns/spawnedCount, 0.05f, 10f);
			levelDoneTimer += Time.deltaTime;
		}
		
		timer += Time.deltaTime;
		
		// SetLevelDoneParams sets hasStarted, so this block and the call inside it run only once.
		if (levelIsDone && !hasStarted) {
			if (startTimer > startDelay) {
				SetLevelDoneParams();
			}
			
			startTimer += Time.deltaTime;
		}
	}
	
	void SetLevelDoneParams() {
			fruitEmitterGO.SetActive(true);
			spawnedCount = 0;
			newTimBetweenSpawns = 0.4f;
			timeBetweenSpawns = newTimBetweenSpawns;
			fruitSpeed = 200f;
			whitePlaneSpeed = new Vector3(0f, 0f, -3.2f);
			
			GameObject go = Instantiate(screenFader) as GameObject;
			go.SendMessage("FadeOut", fadeToWhiteDelay, SendMessageOptions.DontRequireReceiver);
			
			hasStarted = true;
			
			Instantiate(sfx_finalLevelFinished);
	}
	
	void LevelDone() {
		levelIsDone = true;
	}
}
