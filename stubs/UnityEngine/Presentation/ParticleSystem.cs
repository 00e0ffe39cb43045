// Stand-in for Unity's ParticleSystem (engine stand-in; see DESIGN.md): no particles are drawn; it keeps
// its module values and plays for its duration (or until stopped when looping), plus the particles' lifetime.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps module values and the play, pause and emit flags, but draws no particles. Step is
    /// called by the presentation update and does two things: it ends emission of a non-looping
    /// system after its duration, and it clears the playing flag once the start lifetime has then
    /// run out. Stop starts the same countdown.
    /// </summary>
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            /// <summary>
            /// Only a constant is kept, unlike Unity's MinMaxCurve, which can also hold curves and
            /// random ranges.
            /// </summary>
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // The modules are views of the system's own values, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem p) { this.p = p; }
            public float duration { get { return p.m_Duration; } set { p.m_Duration = value; } }
            public bool loop { get { return p.m_Loop; } set { p.m_Loop = value; } }
            public bool playOnAwake { get { return p.m_PlayOnAwake; } set { p.m_PlayOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return p.m_StartLifetime; } set { p.m_StartLifetime = value; } }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true, m_PlayOnAwake = true;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f;
        [NonSerialized] bool m_Playing, m_Emitting, m_Paused;
        [NonSerialized] float m_Time, m_Alive;

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        public float time { get { return m_Time; } set { m_Time = value; } }

        void OnEnable()
        {
            if (m_PlayOnAwake) { Play(false); }
        }

        void OnDisable()
        {
            Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var p in Systems(withChildren))
            {
                if (!p.m_Paused) { p.m_Time = 0f; }
                p.m_Playing = p.m_Emitting = true;
                p.m_Paused = false;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Systems(withChildren))
            {
                p.m_Emitting = false;
                p.m_Paused = false;
                p.m_Alive = p.m_StartLifetime.constant;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) { p.m_Playing = false; }
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) { if (p.m_Playing) { p.m_Paused = true; } } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var p in Systems(withChildren)) { if (!p.m_Emitting) { p.m_Playing = false; } } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (var p in Systems(withChildren)) { if (p.m_Playing) { return true; } }
            return false;
        }

        // A non-looping system stops emitting after its duration; the last particles live their lifetime.
        internal void Step(float dt)
        {
            if (!m_Playing || m_Paused) { return; }
            float step = dt;
            m_Time += step;
            if (m_Emitting && !m_Loop && m_Time >= m_Duration)
            {
                m_Emitting = false;
                m_Alive = m_StartLifetime.constant;
            }
            else if (!m_Emitting)
            {
                m_Alive -= step;
                if (m_Alive <= 0f) { m_Playing = false; }
            }
        }
    }
}
