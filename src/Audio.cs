/*
 * Spawns a new object that plays a clip and carries KillWhenAudioParticleDone, returning it to the
 * caller.
 */
using UnityEngine;

public class Audio {
	public static GameObject CreateAudioSource(AudioClip a_Clip){
		GameObject soundSource = new GameObject("KilledWhenDoneAudio", 
			typeof(AudioSource),
			typeof(KillWhenAudioParticleDone));
		soundSource.GetComponent<AudioSource>().clip = a_Clip;
		soundSource.GetComponent<AudioSource>().Play();
		return soundSource;
	}
}
