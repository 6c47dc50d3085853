/*
 * Sets global listener volume from whichever progress bar is currently notifying.
 */
using UnityEngine;

public class AudioVolume : MonoBehaviour {
	public void UpdateVolume(){
		AudioListener.volume = UIProgressBar.current.value;
	}
}
