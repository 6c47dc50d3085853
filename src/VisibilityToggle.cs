/*
 * When LevelNodeSwitch is received, flips the active state of each of the two objects.
 */
using UnityEngine;

public class VisibilityToggle : MonoBehaviour {

    public Transform Object1, Object2;

    void LevelNodeSwitch() {
        Object1.gameObject.SetActive(!Object1.gameObject.activeSelf);
        Object2.gameObject.SetActive(!Object2.gameObject.activeSelf);
    }
}
