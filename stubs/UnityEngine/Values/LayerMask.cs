// Stand-in for Unity's LayerMask (engine stand-in; see DESIGN.md). The project's layer names are
// project settings that are not here: Unity's built-in layers are named, and any other name asked for
// gets the next free user layer (8..31) the first time, so names and numbers stay consistent in a run.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly string[] layers = MakeLayers();

        static string[] MakeLayers()
        {
            string[] l = new string[32];
            for (int i = 0; i < 32; i++)
            {
                l[i] = i < names.Length ? names[i] : "";
            }
            return l;
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? layers[layer] : "";

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int i = Array.IndexOf(layers, layerName);
            if (i >= 0)
            {
                return i;
            }
            for (i = 8; i < 32; i++)
            {
                if (layers[i] == "")
                {
                    layers[i] = layerName;
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                {
                    mask |= 1 << l;
                }
            }
            return mask;
        }
    }
}
