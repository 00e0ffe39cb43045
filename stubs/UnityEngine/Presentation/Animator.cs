// Stand-in for Unity's Animator and its companions (engine stand-in; see DESIGN.md): keeps parameters and
// each layer's current state; normalizedTime advances with time (1 s clips); state machine behaviours get
// OnStateExit; clips' animation events the host registers send their messages. No pose is computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2, BasedOnRenderers = 1 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw,
        LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal, LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
        LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
        RightThumbProximal, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
        RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal, RightRingProximal, RightRingIntermediate, RightRingDistal,
        RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
        UpperChest, LastBone
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath, m_ShortName;
        internal float m_Time, m_Length, m_Speed;
        internal bool m_Loop;

        public float normalizedTime { get { return m_Time; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        /// <summary>
        /// m_Loop is never set in this stub, so loop is always false; Unity reports whether the
        /// state's clip loops.
        /// </summary>
        public bool loop { get { return m_Loop; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_ShortName; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// Only OnStateExit is ever called here; Unity also calls OnStateEnter, OnStateUpdate,
        /// OnStateMove and OnStateIK, which this stub never calls.
        /// </summary>
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Every state is taken as a one-second clip here, so normalizedTime grows by deltaTime
        /// times speed on each update and length is always 1, whereas Unity uses the length of each
        /// state's real clip.
        /// </summary>
        public const float DefaultClipLength = 1f;

        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public AnimatorCullingMode cullingMode;
        // Behaviours attached to states: the state's short name or full path, or null for every state.
        internal List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        internal List<string> m_BehaviourStates = new List<string>();
        // Animation events at the end of the clips of states an int parameter selects.
        internal List<ClipEvent> m_Events = new List<ClipEvent>();
        [NonSerialized] Run m_Run = new Run();

        class State
        {
            public int FullPath, ShortName;
            public string Name;
            public float Time;
        }

        class Layer
        {
            public State Current = new State(), Next, Pending;
            public float FadeDuration, FadeTime;
        }

        internal class ClipEvent
        {
            public string State, Parameter, Function;
            public int Value;
        }

        class Run
        {
            public readonly Dictionary<int, object> Params = new Dictionary<int, object>();
            public readonly List<Layer> Layers = new List<Layer>();
            public string Selected;
        }

        // Unity hashes names with CRC32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) { crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1)); }
            }
            return (int)~crc;
        }

        /// <summary>
        /// Any id can be set and read here, and an unset id or a value of another type reads as 0
        /// or false; Unity knows only the parameters the controller declares and warns about the
        /// others.
        /// </summary>
        T Param<T>(int id) { object v; return m_Run.Params.TryGetValue(id, out v) && v is T t ? t : default(T); }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Run.Params[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Run.Params[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(id);
            SetFloat(id, dampTime <= 0f ? value : cur + (value - cur) * Mathf.Clamp01(deltaTime / dampTime));
        }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return Param<float>(id); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Run.Params[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Param<int>(id); }

        Layer GetLayer(int index)
        {
            while (m_Run.Layers.Count <= index) { m_Run.Layers.Add(new Layer()); }
            return m_Run.Layers[index];
        }
        /// <summary>
        /// Layer names are fixed here ("Base Layer", then "Layer 1", "Layer 2" and so on), whereas
        /// Unity returns the names given in the controller.
        /// </summary>
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }

        State MakeState(string name, int layer)
        {
            int dot = name.LastIndexOf('.');
            string full = dot >= 0 ? name : GetLayerName(layer) + "." + name;
            return new State { Name = name, FullPath = StringToHash(full), ShortName = StringToHash(dot >= 0 ? name.Substring(dot + 1) : name) };
        }

        /// <summary>
        /// With layer -1 the state goes to layer 0 here; Unity instead plays the first state with
        /// that name or hash, on whatever layer holds it.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Begin(MakeState(stateName, Math.Max(layer, 0)), layer, normalizedTime, 0f); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Begin(new State { FullPath = stateNameHash, ShortName = stateNameHash }, layer, normalizedTime, 0f); }
        /// <summary>
        /// normalizedTransitionTime is ignored here, unlike in Unity; the transition duration,
        /// which Unity takes as a fraction of the source state's length, is counted in one-second
        /// clips here.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        {
            Begin(MakeState(stateName, Math.Max(layer, 0)), layer, normalizedTimeOffset, normalizedTransitionDuration);
        }

        // As in Unity the change shows at the animator's next update (or an explicit Update call).
        void Begin(State s, int layer, float time, float fade)
        {
            s.Time = float.IsNegativeInfinity(time) ? 0f : time;
            Layer l = GetLayer(Math.Max(layer, 0));
            l.Pending = s;
            l.FadeDuration = fade;
        }

        AnimatorStateInfo Info(State s)
        {
            return new AnimatorStateInfo { m_FullPath = s.FullPath, m_ShortName = s.ShortName, m_Time = s.Time, m_Length = DefaultClipLength, m_Speed = speed };
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(GetLayer(layerIndex).Current); }

        public void Update(float deltaTime)
        {
            float dt = deltaTime * speed;
            Select();
            for (int i = 0; i < m_Run.Layers.Count; i++)
            {
                Layer l = m_Run.Layers[i];
                if (l.Pending != null)
                {
                    State s = l.Pending;
                    l.Pending = null;
                    if (l.Next != null) { Finish(l, i); }
                    if (l.FadeDuration > 0f)
                    {
                        l.Next = s;
                        l.FadeTime = 0f;
                    }
                    else
                    {
                        Exit(l.Current, i);
                        l.Current = s;
                    }
                    continue;
                }
                l.Current.Time += dt / DefaultClipLength;
                Fire(l.Current, dt / DefaultClipLength);
                if (l.Next != null)
                {
                    l.Next.Time += dt / DefaultClipLength;
                    l.FadeTime += dt / DefaultClipLength;
                    if (l.FadeTime >= l.FadeDuration) { Finish(l, i); }
                }
            }
        }

        // As a transition from Any State on "parameter == value" would: the base layer enters the registered
        // state whose value the parameter holds, or a state of no name when it holds none.
        void Select()
        {
            string on = null;
            foreach (ClipEvent e in m_Events) { if (GetInteger(e.Parameter) == e.Value) { on = e.State; } }
            if (on == m_Run.Selected) { return; }
            m_Run.Selected = on;
            Begin(on != null ? MakeState(on, 0) : new State(), 0, 0f, 0f);
        }

        // The events of the state whose normalizedTime has just reached the end of its clip.
        void Fire(State s, float step)
        {
            if (s.Time < 1f || s.Time - step >= 1f) { return; }
            foreach (ClipEvent e in m_Events)
            {
                if (StringToHash(e.State) == s.ShortName) { gameObject.SendMessage(e.Function); }
            }
        }

        void Finish(Layer l, int i)
        {
            State old = l.Current;
            l.Current = l.Next;
            l.Next = null;
            Exit(old, i);
        }

        // The behaviours on the state that is left get OnStateExit.
        void Exit(State s, int layer)
        {
            if (s.FullPath == 0) { return; }
            for (int k = 0; k < m_Behaviours.Count; k++)
            {
                string on = m_BehaviourStates[k];
                if (on == null || StringToHash(on) == s.FullPath || StringToHash(on) == s.ShortName)
                {
                    try
                    {
                        m_Behaviours[k].OnStateExit(this, Info(s), layer);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // The behaviours on the state of that full path in that layer, and those on every state.
        public StateMachineBehaviour[] GetBehaviours(int fullPathHash, int layerIndex)
        {
            var list = new List<StateMachineBehaviour>();
            for (int k = 0; k < m_Behaviours.Count; k++)
            {
                string on = m_BehaviourStates[k];
                if (on == null || StringToHash(on) == fullPathHash || StringToHash(GetLayerName(layerIndex) + "." + on) == fullPathHash) { list.Add(m_Behaviours[k]); }
            }
            return list.ToArray();
        }

        // The bone is the descendant named after the HumanBodyBones value.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return FindBone(transform, humanBoneId.ToString()); }
        /// <summary>
        /// Unity's GetBoneTransform takes the bone from the humanoid Avatar's mapping instead, so
        /// there the Transform's name need not match the enum value.
        /// </summary>
        static Transform FindBone(Transform t, string name)
        {
            foreach (Transform c in t)
            {
                if (c.name == name) { return c; }
                Transform r = FindBone(c, name);
                if (r != null) { return r; }
            }
            return null;
        }
    }
}

namespace StandIn
{
    // Host side of the animator: attaches state machine behaviours and clips' animation events, as an
    // animator controller's states would.
    public static class HostAnimator
    {
        public static T AddBehaviour<T>(UnityEngine.Animator animator, string stateName = null) where T : UnityEngine.StateMachineBehaviour
        {
            var b = UnityEngine.ScriptableObject.CreateInstance<T>();
            animator.m_Behaviours.Add(b);
            animator.m_BehaviourStates.Add(stateName);
            return b;
        }


        // An animation event at the end of a state's clip, sending functionName to the animator's GameObject; the state
        // is the one the controller enters when the int parameter takes value.
        public static void AddEvent(UnityEngine.Animator animator, string stateName, string parameter, int value, string functionName)
        {
            animator.m_Events.Add(new UnityEngine.Animator.ClipEvent { State = stateName, Parameter = parameter, Value = value, Function = functionName });
        }
    }
}
