// Stand-in for the engine's presentation update (animation, navigation, audio, visibility) run by the player loop.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace StandIn
{
    /// <summary>
    /// Each call advances the animators, navigation agents, audio sources and particle systems
    /// found among all components. It sends OnBecameVisible or OnBecameInvisible when a renderer's
    /// visibility differs from the last call, then updates culling groups and ends the input frame.
    /// Reset restores the screen, fog and quality defaults.
    /// </summary>
    internal static class PresentationWorld
    {
        static readonly HashSet<object> s_Visible = new HashSet<object>(ReferenceEqualityComparer.Instance);

        // A fresh presentation state for a fresh world (called by the host's reset).
        internal static void Reset()
        {
            s_Visible.Clear();
            CullingGroup.s_All.Clear();
            HostInput.Clear();
            Screen.SetResolution(1920, 1080, true);
            AudioListener.pause = false;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            RenderSettings.fog = false;
            RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fogEndDistance = 300f;
            RenderSettings.skybox = null;
            QualitySettings.masterTextureLimit = 0;
            QualitySettings.SetQualityLevel(5);
        }

        static bool AnyVisible(Component c)
        {
            foreach (var r in c.GetComponentsInChildren<Renderer>())
            {
                if (r.isVisible)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Update(float dt)
        {
            var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            foreach (var c in World.AllComponents())
            {
                if (c == null)
                {
                    continue;
                }
                if (c is Animator a)
                {
                    if (a.enabled && a.gameObject.activeInHierarchy && (a.cullingMode != AnimatorCullingMode.CullCompletely || AnyVisible(a)))
                    {
                        a.Update(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : dt);
                    }
                }
                else if (c is NavMeshAgent n)
                {
                    if (n.enabled && n.gameObject.activeInHierarchy)
                    {
                        n.Step(dt);
                    }
                }
                else if (c is AudioSource s)
                {
                    s.Step(Time.unscaledDeltaTime);
                }
                else if (c is ParticleSystem p)
                {
                    p.Step(dt);
                }
                else if (c is Renderer r)
                {
                    seen.Add(r);
                    bool v = r.isVisible;
                    if (v != s_Visible.Contains(r))
                    {
                        if (v)
                        {
                            s_Visible.Add(r);
                        }
                        else
                        {
                            s_Visible.Remove(r);
                        }
                        r.gameObject.SendMessage(v ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            s_Visible.RemoveWhere(r => !seen.Contains(r));
            foreach (var g in CullingGroup.s_All.ToArray())
            {
                g.Update();
            }
            HostInput.EndFrame();
        }
    }
}
