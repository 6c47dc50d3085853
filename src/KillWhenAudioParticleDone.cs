using UnityEngine;

/// <summary>
/// Removes its GameObject once its AudioSource has stopped playing and every ParticleSystem on it
/// has no particles left. Audio.CreateAudioSource adds it and starts the clip right after, so the
/// check waits for Update: the first one runs a frame later, when playback has started.
/// </summary>
public class KillWhenAudioParticleDone : MonoBehaviour
{
    void Update()
    {
        if (GetComponent<AudioSource>().isPlaying)
        {
            return;
        }

        foreach (ParticleSystem l_PS in GetComponents<ParticleSystem>())
        {
            if (l_PS.particleCount > 0)
            {
                return;
            }
        }

        Destroy(gameObject);
    }
}
