// Stand-in for Control Freak 2 (ControlFreak2): CF2Input reads the engine's Input (set by the host),
// scaling axes by the active InputRig's axis configs; CFScreen passes resolutions on to Screen.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static InputRig rig;

        // The rig in the scene; when there is none, a default rig is made so that settings still apply.
        public static InputRig activeRig
        {
            get
            {
                if (rig == null)
                {
                    rig = Object.FindObjectOfType<InputRig>();
                }
                if (rig == null)
                {
                    GameObject go = new GameObject("CF2-Rig");
                    Object.DontDestroyOnLoad(go);
                    rig = go.AddComponent<InputRig>();
                }
                return rig;
            }
            set { rig = value; }
        }

        /// <summary>
        /// Only the engine's Input is read here, unlike the real CF2Input, which also reads the
        /// rig's on-screen controls. An axis name with no config is scaled by 1.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            InputRig.AxisConfig config;
            float scale = activeRig.axes.TryGetValue(axisName, out config) ? config.scale : 1f;
            return Input.GetAxis(axisName) * scale;
        }

        public static bool GetButton(string buttonName)
        {
            return Input.GetButton(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Input.GetButtonDown(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return Input.GetButtonUp(buttonName);
        }

        public static bool GetKey(KeyCode key)
        {
            return Input.GetKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }
    }

    public class InputRig : MonoBehaviour
    {
        public class AxisConfig
        {
            public string name;
            public float scale = 1f;
        }

        internal readonly Dictionary<string, AxisConfig> axes = new Dictionary<string, AxisConfig>();

        public AxisConfig GetAxisConfig(string name)
        {
            AxisConfig config;
            if (!axes.TryGetValue(name, out config))
            {
                axes[name] = config = new AxisConfig { name = name };
            }
            return config;
        }
    }

    public static class CFScreen
    {
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.SetResolution(width, height, fullscreen, preferredRefreshRate);
        }
    }
}
