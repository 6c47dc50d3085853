// Stand-in for the MasterAudio sound plug-in: the component on the scene's "MasterAudio" object and
// its static calls, keeping the mute state of playlists and buses and a list of the sounds played
// (nothing is heard). Plain replacement so the game's scripts run here.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    /// <summary>Every sound is on this bus.</summary>
    public const string SoundBus = "SFX";

    // The state lives on the scene's MasterAudio, so it goes when the object goes.
    HashSet<string> m_MutedPlaylists = new HashSet<string>();
    HashSet<string> m_MutedBuses = new HashSet<string>();
    List<string> m_Played = new List<string>();

    static MasterAudio s_Instance;

    // Keeps its settings across scene loads, as the plug-in's object does.
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>The scene's MasterAudio; without one the calls change nothing and queries answer empty.</summary>
    static MasterAudio Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = FindObjectOfType<MasterAudio>();
            return s_Instance;
        }
    }

    public static void MutePlaylist(string playlistName) { if (Instance != null) Instance.m_MutedPlaylists.Add(playlistName); }
    public static void UnmutePlaylist(string playlistName) { if (Instance != null) Instance.m_MutedPlaylists.Remove(playlistName); }
    public static void MuteBus(string busName) { if (Instance != null) Instance.m_MutedBuses.Add(busName); }
    public static void UnmuteBus(string busName) { if (Instance != null) Instance.m_MutedBuses.Remove(busName); }

    /// <summary>Plays (records) the sound unless its bus is muted; true when it played.</summary>
    public static bool PlaySound(string soundName)
    {
        if (Instance == null || Instance.m_MutedBuses.Contains(SoundBus)) return false;
        Instance.m_Played.Add(soundName);
        return true;
    }

    public static bool IsPlaylistMuted(string playlistName) { return Instance != null && Instance.m_MutedPlaylists.Contains(playlistName); }
    public static bool IsBusMuted(string busName) { return Instance != null && Instance.m_MutedBuses.Contains(busName); }

    /// <summary>The sounds played so far, oldest first.</summary>
    public static List<string> PlayedSounds { get { return Instance != null ? Instance.m_Played : new List<string>(); } }
}
