// Stand-in for Opsive Third Person Controller's LayerManager, Utility, IInteractableTarget and Interactable, and the
// asset's namespaces that the game imports without taking anything from them.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public static class LayerManager
    {
        public const int Water = 4;

        private static readonly Dictionary<Collider, List<Collider>> s_Ignored = new Dictionary<Collider, List<Collider>>();

        public static void IgnoreCollision(Collider first, Collider second)
        {
            if (!s_Ignored.TryGetValue(first, out var list)) { s_Ignored[first] = list = new List<Collider>(); }
            list.Add(second);
            Physics.IgnoreCollision(first, second);
        }

        public static void RevertCollision(Collider collider)
        {
            if (!s_Ignored.TryGetValue(collider, out var list)) { return; }
            foreach (var other in list)
            {
                if (other != null && collider != null) { Physics.IgnoreCollision(collider, other, false); }
            }
            s_Ignored.Remove(collider);
        }
    }

    public static class Utility
    {
        /// <summary>The camera that follows the character, else the main camera.</summary>
        public static Camera FindCamera(GameObject character)
        {
            foreach (var controller in Object.FindObjectsOfType<CameraController>())
            {
                if (controller.Character == character) { return controller.GetComponent<Camera>(); }
            }
            return Camera.main;
        }

        public static bool InLayerMask(int layer, int layerMask) { return ((1 << layer) & layerMask) != 0; }
    }

    public interface IInteractableTarget
    {
        bool IsInteractionReady();
        void Interact();
    }

    /// <summary>Put beside a trigger: passes the Interact ability's interaction on to its target.</summary>
    public class Interactable : MonoBehaviour
    {
        [SerializeField] protected MonoBehaviour m_Target;

        private IInteractableTarget Target { get { return (m_Target as IInteractableTarget) ?? GetComponent<IInteractableTarget>(); } }

        public bool IsInteractionReady() { var target = Target; return target != null && target.IsInteractionReady(); }
        public void Interact() { var target = Target; if (target != null) { target.Interact(); } }
    }
}

namespace Opsive.ThirdPersonController.AI { }
namespace Opsive.ThirdPersonController.Abilities.Items { }
namespace Opsive.ThirdPersonController.Abilities.Items.Actions { }
namespace Opsive.ThirdPersonController.Abilities.Starters { }
namespace Opsive.ThirdPersonController.Abilities.StateBehaviors { }
namespace Opsive.ThirdPersonController.Achievement { }
namespace Opsive.ThirdPersonController.Actions { }
namespace Opsive.ThirdPersonController.Items { }
