/*
 * Forwards a button click to the resolution changer's ApplyChanges.
 */
using UnityEngine;

public class ApplyChangesResolution : MonoBehaviour
{
    public ScreenResolutionChange messageReceiver;

    void OnClick()
    {
        messageReceiver.gameObject.SendMessage("ApplyChanges");
    }
}
