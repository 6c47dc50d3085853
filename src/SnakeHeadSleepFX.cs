/*
 * Spawns a sleep particle effect as a child at localPosOffset. In fixed steps it plays the effect
 * while the Animator's sleeping bool is true, and stops it when the bool turns false, clearing the
 * particles still alive.
 */
using UnityEngine;

public class SnakeHeadSleepFX : MonoBehaviour {
    public GameObject sleepFXPrefab;
    public Vector3 localPosOffset = Vector3.zero;

    private GameObject sleepFX;
    private Animator anim;
    private bool playFX;

	// Use this for initialization
	void Start () {
        sleepFX = Instantiate(sleepFXPrefab, transform.position, Quaternion.identity) as GameObject;
        sleepFX.transform.parent = transform;
        sleepFX.transform.localPosition = localPosOffset;
        anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void FixedUpdate() {
        playFX = anim.GetBool("sleeping");
        if (playFX && sleepFX.particleSystem.isStopped) {
            sleepFX.particleSystem.Play();
        }
        if (!playFX && sleepFX.particleSystem.isPlaying) {
            sleepFX.particleSystem.Stop();
            // Setting every lifetime to 0 and writing the particles back makes them vanish at
            // once, instead of living out their time after Stop.
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[sleepFX.particleSystem.particleCount];
            int particleCount = sleepFX.particleSystem.GetParticles(particles);
            for (int i = 0; i < particles.Length; i++) {
                particles[i].lifetime = 0;
            }
            sleepFX.particleSystem.SetParticles(particles, particleCount);
        }
    }
}
