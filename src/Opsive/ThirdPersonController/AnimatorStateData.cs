/*
 * Holds the settings for one Animator state: its name, transition time, playback speed multiplier
 * and whether it may restart while playing. Values are set through the constructor or as
 * serialized fields, and are exposed through read-only properties.
 */
using System;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    [Serializable]
    public class AnimatorStateData
    {
        [UnityEngine.SerializeField][Tooltip("The name of the state")]
        protected string m_Name = "Movement";
        [UnityEngine.SerializeField][Tooltip("The time it takes to transition to the state")]
        protected float m_TransitionDuration = 0.2f;
        [UnityEngine.Tooltip("The Animator multiplier of the state")][UnityEngine.SerializeField]
        protected float m_SpeedMultiplier = 1f;
        [UnityEngine.SerializeField][UnityEngine.Tooltip("Can the animation be replayed while it is already playing?")]
        protected bool m_CanReplay;

        /// <summary>
        /// Only the name and transition duration can be given here, and CanReplay keeps its default
        /// of false.
        /// </summary>
        public AnimatorStateData(string name, float transitionDuration)
        {
            this.m_Name = name;
            this.m_TransitionDuration = transitionDuration;
            // The multiplier is set to normal speed no matter what any earlier value was.
            this.m_SpeedMultiplier = 1f;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public float TransitionDuration
        {
            get { return m_TransitionDuration; }
        }

        public float SpeedMultiplier
        {
            get { return this.m_SpeedMultiplier; }
        }

        /// <summary>
        /// False unless it was set on the serialized field, since no constructor or setter here
        /// assigns it.
        /// </summary>
        public bool CanReplay
        {
            get { return this.m_CanReplay; }
        }
    }
}
