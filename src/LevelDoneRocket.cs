/*
 * Flies a firework rocket along its local up axis while curving it. Once it is farther than
 * distance from its start, it spawns trailCount copies of one randomly picked explode effect,
 * fanned evenly around Z, along with a sound. It then hides its renderer and stops its child
 * particle system, and hasExploded keeps this from happening twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelDoneRocket : MonoBehaviour {
    private float timer = 0f;
    public float speed = 8f;
    public float tiltFactor = 0.4f;
    public List<GameObject> explodeFX;
    public GameObject explodeSoundFX;

    private int trailCount = 0;
    public int minTrailCount = 5;
    public int maxTrailCount = 10;
    private float anglePerTrail;

    private float distance = 10;
    private Vector3 startPos;

    private bool hasExploded = false;

    ParticleSystem ps;

	void Start () {

        // The integer Random.Range excludes its maximum, so the defaults give 5 to 9 trails; with
        // 8 trails each is turned 45 degrees.
        trailCount = Random.Range(minTrailCount, maxTrailCount);
        anglePerTrail = 360f / trailCount;

        startPos = transform.position;
	}
	
	void Update () {
        if (!hasExploded)
        {
            transform.position += transform.up * speed * Time.deltaTime;
            // The turn per frame grows with timer, so the curve tightens the longer the rocket
            // flies.
            transform.Rotate(0, 0, timer * tiltFactor * Time.deltaTime);
            timer += Time.deltaTime;
        }
        if (distance < Vector3.Distance(startPos, transform.position) && !hasExploded)
        {
            GameObject explodeFX = this.explodeFX[Random.Range(0, int.MaxValue) % this.explodeFX.Count];
            for (int i = 0; i < trailCount; i++)
            {
                float a = anglePerTrail * i;
                Quaternion newQ = Quaternion.Euler(0, 0, a);
                GameObject fireworkFX = Instantiate(explodeFX, transform.position, newQ) as GameObject;
            }

            GameObject explodeSound = Instantiate(explodeSoundFX, transform.position, Quaternion.identity) as GameObject;

            transform.gameObject.renderer.enabled = false;

            ps = GetComponentInChildren<ParticleSystem>();
            ps.Stop();
            hasExploded = true;            
        } 
	}

    public void setDistance(float dist)
    {
        // Five units are added to the given distance: a value of 3 makes the rocket explode 8
        // units from where it started.
        distance = dist + 5f;
    }
}
