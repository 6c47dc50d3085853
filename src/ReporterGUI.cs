/*
 * Forwards each OnGUI pass to the Reporter on the same object.
 */
using UnityEngine;
public class ReporterGUI : MonoBehaviour {
    
    Reporter reporter;
    
    void Awake() {
        reporter = gameObject.GetComponent<Reporter>();
    }
    
    void OnGUI() {
        reporter.OnGUIDraw();
    }
}
