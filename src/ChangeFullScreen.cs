/*
 * Sets fullscreen from the attached UIToggle, keeping the current screen size.
 */
using UnityEngine;

public class ChangeFullScreen : MonoBehaviour {

	public void Changed () {
		Screen.SetResolution(Screen.width, Screen.height, GetComponent<UIToggle>().value);
	}
}
