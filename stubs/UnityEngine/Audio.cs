// Stand-in for the engine (UnityEngine): audio clips, sources and the listener's volume. Plain replacement so
// the game's scripts run here: no sound is made, a source plays for its clip's length.
namespace UnityEngine
{
    // A blank clip: a name and a length in seconds (the host makes them).
    public class AudioClip : Object
    {
        float m_Length;

        public AudioClip(string a_Name, float a_Length) { name = a_Name; m_Length = a_Length; }

        public float length { get { return m_Length; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;

        // Runtime part: a copy starts silent and wakes again.
        [System.NonSerialized] bool m_Playing, m_Woken;
        [System.NonSerialized] float m_Time;

        // The engine starts a playOnAwake source when its object first comes alive; here that is the first time
        // it is used or updated on an active object, which still comes before any script can change it.
        void Wake()
        {
            if (m_Woken || !gameObject.activeInHierarchy || gameObject.IsAsset) return;
            m_Woken = true;
            if (playOnAwake) Play();
        }

        public bool isPlaying { get { Wake(); return m_Playing; } }

        // Plays the clip from its start; without a clip nothing plays.
        public void Play() { m_Woken = true; m_Playing = clip != null; m_Time = 0; }
        public void Stop() { m_Woken = true; m_Playing = false; m_Time = 0; }

        // A non-looping source stops at its clip's end; a looping one starts over.
        internal override void EngineUpdate(float a_DeltaTime)
        {
            Wake();
            if (!m_Playing) return;
            m_Time += a_DeltaTime;
            if (m_Time < clip.length) return;
            if (loop) m_Time = clip.length > 0 ? Mathf.Repeat(m_Time, clip.length) : 0;
            else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;

        internal static void Reset() { volume = 1; }
    }
}
