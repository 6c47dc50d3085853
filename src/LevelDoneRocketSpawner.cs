/*
 * Launches six rockets, one from each spawn point, at staggered times. The first goes at 0.2 s,
 * and each later one follows after a random gap drawn from timeBetweenFireworks. Every frame, the
 * spawn-point parent is moved to the bottom edge of the main camera's orthographic view, and
 * distanceToCamCenter is recomputed from it. Each rocket receives that distance through
 * setDistance at launch. The spawn point objects are deactivated, and only their transforms are
 * used.
 */
using UnityEngine;

public class LevelDoneRocketSpawner : MonoBehaviour {

    public Transform spawnPointParentPosition;
    public Transform spawnpoint1;
    public Transform spawnpoint2;
    public Transform spawnpoint3;
    public Transform spawnpoint4;
    public Transform spawnpoint5;
    public Transform spawnpoint6;

    public GameObject fireWorksPrefab;
    public Vector2 timeBetweenFireworks = new Vector2(.0f, 0.6f);
    
    private float timer = 0f;
    private float launchTime1;
    private float launchTime2;
    private float launchTime3;
    private float launchTime4;
    private float launchTime5;
    private float launchTime6;

    private bool launched1 = false;
    private bool launched2 = false;
    private bool launched3 = false;
    private bool launched4 = false;
    private bool launched5 = false;
    private bool launched6 = false;

    GameObject gameCamera;
    private float distanceToCamCenter;

	void Start () {
        launchTime1 = 0.2f;
        // Each launch time adds a gap to the one before, so the times never decrease; gaps of 0.3
        // and 0.1 give 0.5 s and 0.6 s.
        launchTime2 = launchTime1 + Random.Range(timeBetweenFireworks.x, timeBetweenFireworks.y);
        launchTime3 = launchTime2 + Random.Range(timeBetweenFireworks.x, timeBetweenFireworks.y);
        launchTime4 = launchTime3 + Random.Range(timeBetweenFireworks.x, timeBetweenFireworks.y);
        launchTime5 = launchTime4 + Random.Range(timeBetweenFireworks.x, timeBetweenFireworks.y);
        launchTime6 = launchTime5 + Random.Range(timeBetweenFireworks.x, timeBetweenFireworks.y);

        gameCamera = GameObject.FindGameObjectWithTag("MainCamera");
        // Deactivating only hides the markers; their positions and rotations are still read when
        // launching.
        spawnpoint1.gameObject.SetActive(false);
        spawnpoint2.gameObject.SetActive(false);
        spawnpoint3.gameObject.SetActive(false);
        spawnpoint4.gameObject.SetActive(false);
        spawnpoint5.gameObject.SetActive(false);
        spawnpoint6.gameObject.SetActive(false);
	}
    void Update () {

        if (gameCamera != null)
        {
            // orthographicSize is half the view height, and times the aspect ratio it gives half
            // the width: size 5 on a 1920 by 1080 screen gives about (8.89, 5).
            Vector2 topRight = new Vector2(gameCamera.camera.orthographicSize * Screen.width / Screen.height, gameCamera.camera.orthographicSize);

            // Subtracting the half extents from the camera center gives the lower-left corner, of
            // which only y is used.
            Vector2 bottomLeft = new Vector2(gameCamera.transform.position.x,gameCamera.transform.position.y) - topRight;
            spawnPointParentPosition.position = new Vector3(gameCamera.transform.position.x, bottomLeft.y, -5);
            // This is the height from the bottom edge to 2 units below the camera center: size 5
            // gives 3, which setDistance turns into 8.
            distanceToCamCenter = gameCamera.transform.position.y - spawnPointParentPosition.position.y - 2;
        }

        // Each launched flag makes its rocket fire once; a zero gap launches two rockets on the
        // same frame.
        if (timer >= launchTime1 && !launched1)
        {
            GameObject rocket = Instantiate(fireWorksPrefab, spawnpoint1.position, spawnpoint1.rotation) as GameObject;
            rocket.SendMessage("setDistance", distanceToCamCenter, SendMessageOptions.DontRequireReceiver);           
            launched1 = true;
        }
        if (timer >= launchTime2 && !launched2)
        {
            GameObject rocket = Instantiate(fireWorksPrefab, spawnpoint2.position, spawnpoint2.rotation) as GameObject;
            rocket.SendMessage("setDistance", distanceToCamCenter, SendMessageOptions.DontRequireReceiver);           
            launched2 = true;
        }
        if (timer >= launchTime3 && !launched3)
        {
            GameObject rocket = Instantiate(fireWorksPrefab, spawnpoint3.position, spawnpoint3.rotation) as GameObject;
            rocket.SendMessage("setDistance", distanceToCamCenter, SendMessageOptions.DontRequireReceiver);           
            launched3 = true;
        }
        if (timer >= launchTime4 && !launched4)
        {
            GameObject rocket = Instantiate(fireWorksPrefab, spawnpoint4.position, spawnpoint4.rotation) as GameObject;
            rocket.SendMessage("setDistance", distanceToCamCenter, SendMessageOptions.DontRequireReceiver);           
            launched4 = true;
        }
        if (timer >= launchTime5 && !launched5)
        {
            GameObject rocket = Instantiate(fireWorksPrefab, spawnpoint5.position, spawnpoint5.rotation) as GameObject;
            rocket.SendMessage("setDistance", distanceToCamCenter, SendMessageOptions.DontRequireReceiver);
            launched5 = true;
        }
        if (timer >= launchTime6 && !launched6)
        {
            GameObject rocket = Instantiate(fireWorksPrefab, spawnpoint6.position, spawnpoint6.rotation) as GameObject;
            rocket.SendMessage("setDistance", distanceToCamCenter, SendMessageOptions.DontRequireReceiver);
            launched6 = true;
        }
        // The timer advances after the checks, so the first frame sees 0.
        timer += Time.deltaTime;
    }
}
