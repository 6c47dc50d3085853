// Stand-in for the engine (UnityEngine): the particle system as a count of ageing particles. Plain replacement
// so the game's scripts run here: nothing is drawn or moved, particles are born, age and die.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public float lifetime;        // seconds left; the particle dies when it reaches 0
            public float startLifetime;
        }

        // Settings, with the engine's defaults.
        public float emissionRate = 10;
        public float startLifetime = 5;
        public float duration = 5;
        public bool loop = true;
        public bool playOnAwake = true;

        // Runtime part: a copy starts empty and wakes again.
        [System.NonSerialized] List<Particle> m_Particles = new List<Particle>();
        [System.NonSerialized] bool m_Playing, m_Emitting, m_Woken;
        [System.NonSerialized] float m_Time, m_EmitDebt;

        // The engine starts a playOnAwake system when its object first comes alive; here that is the first time
        // it is used or updated on an active object, which still comes before any script can change it.
        void Wake()
        {
            if (m_Woken || !gameObject.activeInHierarchy || gameObject.IsAsset) return;
            m_Woken = true;
            if (playOnAwake) Play(false);
        }

        public int particleCount { get { Wake(); return m_Particles.Count; } }
        public bool isPlaying { get { Wake(); return m_Playing; } }
        public bool isStopped { get { Wake(); return !m_Playing; } }

        IEnumerable<ParticleSystem> Systems(bool a_WithChildren)
        {
            return a_WithChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        // Starts emitting (from the start of its duration when it was stopped).
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Woken = true;
                if (!ps.m_Playing) { ps.m_Time = 0; ps.m_EmitDebt = 0; }
                ps.m_Playing = ps.m_Emitting = true;
            }
        }
        public void Play() { Play(true); }

        // Stops emitting; the living particles go on to the end of their lives.
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Woken = true;
                ps.m_Playing = ps.m_Emitting = false;
            }
        }
        public void Stop() { Stop(true); }

        public void Emit(int count)
        {
            Wake();
            for (int i = 0; i < count; i++) m_Particles.Add(new Particle { lifetime = startLifetime, startLifetime = startLifetime });
        }

        // Copies the living particles into the array; gives how many were copied.
        public int GetParticles(Particle[] particles)
        {
            Wake();
            int n = System.Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        // Replaces the particles by the first size of the array (those at lifetime 0 die on the next frame).
        public void SetParticles(Particle[] particles, int size)
        {
            Wake();
            m_Particles = new List<Particle>(particles);
            m_Particles.RemoveRange(size, m_Particles.Count - size);
        }

        // One frame: particles age and die; a playing system emits emissionRate per second; a non-looping one
        // stops emitting after its duration and stops playing once its last particle is gone.
        internal override void EngineUpdate(float a_DeltaTime)
        {
            Wake();
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.lifetime -= a_DeltaTime;
                if (p.lifetime <= 0) m_Particles.RemoveAt(i);
                else m_Particles[i] = p;
            }
            if (!m_Playing) return;
            if (m_Emitting)
            {
                m_Time += a_DeltaTime;
                m_EmitDebt += emissionRate * a_DeltaTime;
                int n = (int)m_EmitDebt;
                m_EmitDebt -= n;
                Emit(n);
                if (m_Time >= duration)
                {
                    if (loop) m_Time -= duration;
                    else { m_Time = duration; m_Emitting = false; }
                }
            }
            else if (m_Particles.Count == 0) m_Playing = false;
        }
    }
}
