/*
 * Moves the object along its local up axis and turns it slowly about z, at a speed that falls
 * linearly to zero over lifeTime. When lifeTime is reached, it stops the particle system once.
 * Start and SetSpeed each add a random spread of up to ten percent to the speed.
 */
using UnityEngine;

public class LevelDoneRocketTrailMovement : MonoBehaviour {

    public float lifeTime = 0.5f;
    float timer = 0f;
    public float speed = 30f;
    float startSpeed;
    public float friction = 60f;

    public GameObject explosionFlower;
    private ParticleSystem ps;
    private bool hasExploded;

	void Start () {
        ps = GetComponent<ParticleSystem>();
        float randMax = speed * 0.1f;
        speed += Random.Range(-randMax, randMax);
        startSpeed = speed;
	}

	void Update () {
	    // lit goes from 1 at spawn to 0 at lifeTime and then stays at 0; e.g. lifeTime 0.5 and
	    // timer 0.2 give 0.6, so speed is 60 percent of startSpeed.
	    float lit = 1f - Mathf.Clamp01(timer / lifeTime); 
        speed = startSpeed * lit;
        if (timer >= lifeTime && !hasExploded) {
            ps.Stop();
            hasExploded = true;

        } else {
            transform.position += transform.up * speed * Time.deltaTime;
            transform.Rotate(0, 0, timer * 0.1f);
        }

        timer += Time.deltaTime;
	}

    public void SetSpeed(float newSpeed) {
        ps = GetComponent<ParticleSystem>();
        float randMax = newSpeed * 0.1f;
        speed = newSpeed + Random.Range(-randMax, randMax);
        startSpeed = speed;
    }
 }
