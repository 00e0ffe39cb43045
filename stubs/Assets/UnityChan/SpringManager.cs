// Stand-in for the UnityChan spring bones' SpringManager, as the game modified it: each manager
// registers itself in SystemManager.SpringManagers, whose hair-physics switch stops and restarts it.
// No springs are simulated here.
using UnityEngine;

namespace UnityChan
{
    public class SpringManager : MonoBehaviour
    {
        void Awake()
        {
            SystemManager.SpringManagers.Add(this);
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
