// Stand-in for the engine (UnityEngine): legacy Animation with its clips and states, and the Animator's
// parameters, layers and state bookkeeping. Plain replacement so the game's scripts run here: nothing is posed,
// the times, weights and play states advance as the engine's would.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, ClampForever = 8 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    // A blank clip: a name and a length in seconds (the host makes them), and how it wraps (Default: as the
    // Animation says).
    public class AnimationClip : Object
    {
        float m_Length;

        public AnimationClip(string a_Name, float a_Length) { name = a_Name; m_Length = a_Length; }

        public float length { get { return m_Length; } }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal float m_FadeTarget, m_FadeSpeed;   // weight moves toward the target at this rate per second
        bool m_Enabled;

        internal AnimationState(AnimationClip a_Clip, string a_Name, WrapMode a_Wrap)
        {
            clip = a_Clip; name = a_Name; wrapMode = a_Wrap;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return length > 0 ? time / length : 0; }
            set { time = value * length; }
        }

        // Setting the weight ends any fade on this state.
        float m_Weight;
        public float weight { get { return m_Weight; } set { m_Weight = value; m_FadeSpeed = 0; } }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        internal void FadeTo(float a_Target, float a_Length)
        {
            if (a_Length <= 0) { weight = a_Target; return; }
            m_FadeTarget = a_Target;
            m_FadeSpeed = 1f / a_Length;
        }

        internal void Halt() { m_Enabled = false; time = 0; m_Weight = 0; m_FadeSpeed = 0; }

        // One frame: the fade, then the time; Once/Default stop at the end, Loop wraps, ClampForever holds.
        internal void Advance(float dt)
        {
            if (m_FadeSpeed > 0)
            {
                m_Weight = Mathf.MoveTowards(m_Weight, m_FadeTarget, m_FadeSpeed * dt);
                if (m_Weight == m_FadeTarget)
                {
                    m_FadeSpeed = 0;
                    if (m_FadeTarget == 0) { Halt(); return; }
                }
            }
            time += dt * speed;
            if (time < length) return;
            if (wrapMode == WrapMode.Loop) time = length > 0 ? Mathf.Repeat(time, length) : 0;
            else if (wrapMode == WrapMode.ClampForever) time = length;
            else Halt();
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        // Copied by Instantiate: the clips under their names, the default clip, the wrap mode.
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        List<string> m_ClipNames = new List<string>();
        AnimationClip m_Clip;
        WrapMode m_WrapMode;

        // Runtime part: a copy starts with fresh states.
        [NonSerialized] List<AnimationState> m_States = new List<AnimationState>();
        [NonSerialized] List<AnimationState> m_Queue = new List<AnimationState>();
        [NonSerialized] List<float> m_QueueFades = new List<float>();

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        // Plays clip when the component is first enabled in a running scene (before the scripts' Start).
        public bool playAutomatically { get; set; } = true;
        // Setting it sets every state's too.
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (AnimationState s in States) s.wrapMode = value; }
        }

        // One state per clip, made when first needed; it wraps as its clip, else as the Animation.
        List<AnimationState> States
        {
            get
            {
                for (int i = m_States.Count; i < m_Clips.Count; i++)
                    m_States.Add(new AnimationState(m_Clips[i], m_ClipNames[i],
                        m_Clips[i].wrapMode != WrapMode.Default ? m_Clips[i].wrapMode : m_WrapMode));
                return m_States;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Clips.Add(clip);
            m_ClipNames.Add(newName);
        }

        public int GetClipCount() { return m_Clips.Count; }

        // The state of that name, or null.
        public AnimationState this[string name]
        {
            get { return States.Find(s => s.name == name); }
        }

        public IEnumerator GetEnumerator() { return States.GetEnumerator(); }

        public bool isPlaying { get { return States.Exists(s => s.enabled); } }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        void StopOthers(AnimationState a_Keep, PlayMode a_Mode, float a_Fade)
        {
            foreach (AnimationState s in States)
            {
                if (s == a_Keep || !s.enabled || (a_Mode == PlayMode.StopSameLayer && s.layer != a_Keep.layer)) continue;
                if (a_Fade > 0) s.FadeTo(0, a_Fade);
                else s.Halt();
            }
        }

        // Starts the state (from its start when it was not playing) and stops the others; a playing state goes on.
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            StopOthers(s, mode, 0);
            s.enabled = true;
            s.weight = 1;
            return true;
        }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play() { return m_Clip != null && Play(m_Clip.name); }

        // Fades the state in and the others out over fadeLength seconds.
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            StopOthers(s, mode, fadeLength);
            if (!s.enabled) { s.enabled = true; s.time = 0; s.weight = fadeLength > 0 ? 0 : 1; }
            s.FadeTo(1, fadeLength);
        }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
        public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

        // PlayNow restarts the state at once; CompleteOthers starts it once nothing else is playing.
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying)
            {
                s.Halt();
                CrossFade(animation, fadeLength);
            }
            else
            {
                m_Queue.Add(s);
                m_QueueFades.Add(fadeLength);
            }
            return s;
        }

        // Would pose the object at the states' current times; nothing is posed here.
        public void Sample() { }

        public void Stop()
        {
            foreach (AnimationState s in States) s.Halt();
            m_Queue.Clear();
            m_QueueFades.Clear();
        }

        internal void AutoPlay()
        {
            if (m_Awoken || !enabled || !gameObject.activeInHierarchy) return;
            m_Awoken = true;
            if (playAutomatically) Play();
        }

        internal override void EngineUpdate(float a_DeltaTime)
        {
            foreach (AnimationState s in States)
                if (s.enabled) s.Advance(a_DeltaTime);
            if (m_Queue.Count > 0 && !isPlaying)
            {
                AnimationState next = m_Queue[0];
                float fade = m_QueueFades[0];
                m_Queue.RemoveAt(0);
                m_QueueFades.RemoveAt(0);
                CrossFade(next.name, fade);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        int m_Name, m_Tag;
        float m_Time;

        internal AnimatorStateInfo(int a_Name, int a_Tag, float a_Time) { m_Name = a_Name; m_Tag = a_Tag; m_Time = a_Time; }

        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_Time; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
    }

    // No controller asset: parameters spring up when set, the host sets layerCount and the states' tags, each
    // layer's current state is the one last played there (1 s long).
    public class Animator : Behaviour
    {
        int m_LayerCount = 1;
        bool m_LogWarnings = true;
        List<int> m_TagStates = new List<int>(), m_Tags = new List<int>();   // state name hash -> tag hash

        // Runtime part (a copy starts afresh): parameters by name hash; per layer its weight, current state, time.
        [NonSerialized] List<int> m_ParamIds = new List<int>();
        [NonSerialized] List<float> m_ParamValues = new List<float>();
        [NonSerialized] float[] m_Weights = new float[0], m_Times = new float[0];
        [NonSerialized] int[] m_States = new int[0];

        // Any stable hash: CRC-32 of the UTF-8 bytes ("" gives 0).
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        // The engine warns about a parameter the controller lacks; here every parameter exists once set.
        public bool logWarnings { get { return m_LogWarnings; } set { m_LogWarnings = value; } }

        void SetParam(string name, float value)
        {
            int id = StringToHash(name), i = m_ParamIds.IndexOf(id);
            if (i < 0) { m_ParamIds.Add(id); m_ParamValues.Add(value); }
            else m_ParamValues[i] = value;
        }

        float GetParam(string name)
        {
            int i = m_ParamIds.IndexOf(StringToHash(name));
            return i < 0 ? 0 : m_ParamValues[i];
        }

        public void SetFloat(string name, float value) { SetParam(name, value); }
        public float GetFloat(string name) { return GetParam(name); }
        public void SetBool(string name, bool value) { SetParam(name, value ? 1 : 0); }
        public bool GetBool(string name) { return GetParam(name) != 0; }
        // A trigger is a bool that stays set until reset (no controller here consumes it).
        public void SetTrigger(string name) { SetParam(name, 1); }
        public void ResetTrigger(string name) { SetParam(name, 0); }

        // Set by the host (the controller would give it).
        public int layerCount { get { return m_LayerCount; } set { m_LayerCount = value; } }

        // Host-facing, as the controller would give it: the tag of a state (untagged states have none).
        public void SetStateTag(string stateName, string tag)
        {
            m_TagStates.Add(StringToHash(stateName));
            m_Tags.Add(StringToHash(tag));
        }

        // The per-layer arrays sized to layerCount; the base layer weighs 1, new layers 0.
        void Fit()
        {
            if (m_Weights.Length == m_LayerCount) return;
            bool fresh = m_Weights.Length == 0;
            Array.Resize(ref m_Weights, m_LayerCount);
            Array.Resize(ref m_Times, m_LayerCount);
            Array.Resize(ref m_States, m_LayerCount);
            if (fresh && m_LayerCount > 0) m_Weights[0] = 1;
        }

        // Out-of-range layers change nothing and read as empty, as the engine only logs them.
        public float GetLayerWeight(int layerIndex) { Fit(); return layerIndex < m_LayerCount ? m_Weights[layerIndex] : 0; }
        public void SetLayerWeight(int layerIndex, float weight) { Fit(); if (layerIndex < m_LayerCount) m_Weights[layerIndex] = weight; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Fit();
            if (layerIndex >= m_LayerCount) return new AnimatorStateInfo();
            int t = m_TagStates.IndexOf(m_States[layerIndex]);
            return new AnimatorStateInfo(m_States[layerIndex], t < 0 ? 0 : m_Tags[t], m_Times[layerIndex]);
        }

        // Layer -1 is the base layer; without a time the state starts at 0, or goes on when it is already current.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Fit();
            if (layer < 0) layer = 0;
            if (layer >= m_LayerCount) return;
            int id = StringToHash(stateName);
            if (!float.IsNegativeInfinity(normalizedTime)) m_Times[layer] = normalizedTime;
            else if (m_States[layer] != id) m_Times[layer] = 0;
            m_States[layer] = id;
        }
        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void ForceStateNormalizedTime(float normalizedTime)
        {
            Fit();
            for (int i = 0; i < m_LayerCount; i++) if (m_States[i] != 0) m_Times[i] = normalizedTime;
        }

        // Advances every layer's current state by deltaTime * speed (each state lasts 1 s).
        public void Update(float deltaTime)
        {
            Fit();
            for (int i = 0; i < m_LayerCount; i++) if (m_States[i] != 0) m_Times[i] += deltaTime;
        }

        internal override void EngineUpdate(float a_DeltaTime) { Update(a_DeltaTime); }
    }
}
