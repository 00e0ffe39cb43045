// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener, UnityEngine.Audio mixers; engine
// stand-in; see DESIGN.md): plays silently, isPlaying for the clip's length (or until Stop when looping),
// and reports each clip played to the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] int m_Frequency = 44100, m_Channels = 1;

        internal AudioClip() { }
        public float length { get { return m_Length; } }
        public int frequency { get { return m_Frequency; } }
        public int channels { get { return m_Channels; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency, m_Frequency = frequency, m_Channels = channels };
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public float maxDistance = 500f;
        public bool loop, mute, playOnAwake = true, ignoreListenerPause;
        public int priority = 128;
        [NonSerialized] Run m_Run = new Run();

        class Run
        {
            public bool Playing, Paused;
            public float Time, Delay;
        }

        public bool isPlaying { get { return m_Run.Playing && m_Run.Delay <= 0f && !m_Run.Paused; } }
        public float time
        {
            get { return m_Run.Time; }
            set { m_Run.Time = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null) { Play(); }
        }

        void OnDisable()
        {
            Stop();
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            // A disabled source or one with no clip is skipped silently here; Unity logs a warning
            // when asked to play a disabled source.
            if (clip == null || !isActiveAndEnabled) { return; }
            m_Run.Playing = true;
            m_Run.Paused = false;
            m_Run.Time = 0f;
            m_Run.Delay = delay;
            StandIn.Host.ReportClip(clip);
        }
        public void Stop()
        {
            m_Run.Playing = false;
            m_Run.Paused = false;
            m_Run.Time = 0f;
        }
        public void Pause() { m_Run.Paused = true; }
        public void UnPause() { m_Run.Paused = false; }

        // Advances the play position with real time (audio ignores Time.timeScale).
        internal void Step(float dt)
        {
            if (m_Run.Paused || AudioListener.pause && !ignoreListenerPause) { return; }
            // Pitch counts only by its magnitude, so a negative pitch still advances the position
            // here, whereas Unity plays the clip backwards.
            float step = dt * Mathf.Abs(pitch);
            if (!m_Run.Playing) { return; }
            if (m_Run.Delay > 0f)
            {
                m_Run.Delay -= dt;
                return;
            }
            if (clip == null) { Stop(); return; }
            m_Run.Time += step;
            if (m_Run.Time >= clip.length)
            {
                if (loop && clip.length > 0f) { m_Run.Time %= clip.length; }
                else { Stop(); }
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Destroy(go, clip != null ? clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale) : 0f);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [SerializeField] List<string> m_Names = new List<string>();
        [SerializeField] List<float> m_Values = new List<float>();

        internal AudioMixer() { }
        /// <summary>
        /// Any name is stored and reported as set; Unity returns false for a name that is not an
        /// exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            int i = m_Names.IndexOf(name);
            if (i < 0) { m_Names.Add(name); m_Values.Add(value); }
            else { m_Values[i] = value; }
            return true;
        }
        public bool GetFloat(string name, out float value)
        {
            int i = m_Names.IndexOf(name);
            value = i < 0 ? 0f : m_Values[i];
            return i >= 0;
        }
    }
}
