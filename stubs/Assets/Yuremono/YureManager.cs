// Stand-in for the Yuremono sway asset's YureManager, as the game modified it: each manager registers
// itself in SystemManager.YureManagers, whose hair-physics switch stops and restarts it. No sway here.
using UnityEngine;

namespace Yuremono
{
    public class YureManager : MonoBehaviour
    {
        void Awake()
        {
            SystemManager.YureManagers.Add(this);
        }

        // Only a manager that still exists may be stopped.
        public bool CheckDisable()
        {
            return this != null;
        }

        public void StopYure()
        {
            enabled = false;
        }
    }
}
