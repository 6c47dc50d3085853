/*
 * Turns off the particle system's steady emission and instead emits bursts of emitCount particles
 * at random intervals between the min and max times, counted down in fixed steps. Without a
 * ParticleSystem on the object it does nothing.
 */
using UnityEngine;

public class ParticleRandomEmission : MonoBehaviour {
    ParticleSystem ps;
    public float minTimeBetweenEmit = 0.1f, maxTimeBetweenEmit = 1.0f;
    public int emitCount = 1;

    private float timeToEmit, timeLeft;

    void Start() {
        ps = GetComponent<ParticleSystem>();
        if (ps != null) {
            ps.emissionRate = 0f;
            timeToEmit = Random.Range(minTimeBetweenEmit, maxTimeBetweenEmit);
            timeLeft = timeToEmit;
        } 
    }

    void FixedUpdate() {
        if (ps != null) {
            timeLeft -= Time.fixedDeltaTime;
            if (timeLeft <= 0) {
                ps.Emit(emitCount);
                timeToEmit = Random.Range(minTimeBetweenEmit, maxTimeBetweenEmit);
                timeLeft = timeToEmit;
            }
        }
    }

}
