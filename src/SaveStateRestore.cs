/*
 * Runs the splash screen: at start it applies the saved Music and SFX mute settings, then moves to
 * a title screen once splashScreenDuration seconds pass or a key is pressed.
 */
using UnityEngine;

public class SaveStateRestore : MonoBehaviour
{
    public float splashScreenDuration = 3;

    // Use this for initialization
    private void Start()
    {
        if(SaveStateManager.Instance().m_ValMap.ContainsKey("Music"))
        {
            // bool.Parse accepts "true" or "false" in any case and throws on anything else.
            bool musicOn = bool.Parse(SaveStateManager.Instance().m_ValMap["Music"]);
            if(musicOn)
            {
                MasterAudio.UnmutePlaylist("PlaylistController");
                MasterAudio.UnmutePlaylist("PlaylistController_Ambience");
            }
            else
            {
                MasterAudio.MutePlaylist("PlaylistController");
                MasterAudio.MutePlaylist("PlaylistController_Ambience");
            }
        }
    
        // Unmute sfx here
        if(SaveStateManager.Instance().m_ValMap.ContainsKey("SFX"))
        {
            bool sfxOn = bool.Parse(SaveStateManager.Instance().m_ValMap["SFX"]);
            
            if(sfxOn)
                MasterAudio.UnmuteBus("SFX");
            else
                MasterAudio.MuteBus("SFX");
        }
    }
    private bool m_AnyKey = false;
    // Update is called once per frame
    private void Update()
    {
        // Input.anyKeyDown is true only on the press frame, so m_AnyKey set with no new press
        // means a key was pressed the frame before.
        if(splashScreenDuration < 0 || (m_AnyKey && !Input.anyKeyDown))
        {
            string lastLevel = SaveStateManager.Instance().LastTileSetLoaded;
            // The title scene is named after the last tileset, so "T3" gives "T3_TitleScreen"; an
            // empty name uses T1, and a scene that can't load also falls back to T1.
            lastLevel = lastLevel.Length > 0 ? lastLevel+ "_TitleScreen":"T1_TitleScreen";
                
            // If the tileset with the title is present, load it
            if(Application.CanStreamedLevelBeLoaded(lastLevel))
                Application.LoadLevel(lastLevel);
            else
                Application.LoadLevel("T1_TitleScreen");
        }
        
        splashScreenDuration -= Time.deltaTime;
        m_AnyKey = Input.anyKeyDown;
    }
}
