/*
 * Shows one child star at a time. All children start hidden except this object itself, and once
 * the current star has turned itself off and a random wait has run out, another random child is
 * enabled.
 */
using UnityEngine;

public class T0ShootingStarsRandomizer : MonoBehaviour {
    public Vector2 randomTimeSpanBetweenStars = new Vector2(1,5);
    private float timer;
    Transform[] stars;
    GameObject curStar;

    private int rand, prevRand;
	// Use this for initialization
	void Start () {
        stars = GetComponentsInChildren<Transform>();
        int i = 0;
        foreach (Transform star in stars) {
            // GetComponentsInChildren puts this object's own Transform at index 0, so it stays
            // active here, and every draw starts at 1.
            if (i > 0) {
                star.gameObject.SetActive(false);
            }
            i++;
        }
        timer = Random.Range(randomTimeSpanBetweenStars.x, randomTimeSpanBetweenStars.y);
        rand = Random.Range(1, stars.Length);
        stars[rand].gameObject.SetActive(true);
        prevRand = rand;
	}
	
	// Update is called once per frame
	void Update () {
        if (stars[rand].gameObject.activeInHierarchy == false && timer <= 0) {
            rand = Random.Range(1, stars.Length);
            // With two or more stars, the same one is never picked twice in a row.
            while (rand == prevRand && stars.Length > 2) {
                rand = Random.Range(1, stars.Length);
            }
            stars[rand].gameObject.SetActive(true);
            timer = Random.Range(randomTimeSpanBetweenStars.x, randomTimeSpanBetweenStars.y);   
        }
        timer -= Time.deltaTime;
        prevRand = rand;

	}
}
