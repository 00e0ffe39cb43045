// Stand-in for the traffic and police car agents (AgentController, AICarDriver, AgentPolice): plain,
// they keep their target and siren state; the agent drives nothing here.
using UnityEngine;

public class AgentController : MonoBehaviour
{
    public Transform target;

    public void SetNewTarget(Transform newTarget)
    {
        target = newTarget;
    }
}

public class AICarDriver : MonoBehaviour
{
    // Speed along the ground in km/h.
    public float GetCurrentSpeed()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        return rb != null ? rb.velocity.magnitude * 3.6f : 0f;
    }
}

public class AgentPolice : MonoBehaviour
{
    public bool sirenOn;

    public void PlaySiren()
    {
        sirenOn = true;
    }

    public void StopSiren()
    {
        sirenOn = false;
    }
}
