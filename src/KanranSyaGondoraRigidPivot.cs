using UnityEngine;

/// <summary>
/// No behaviour; both methods are empty.
/// </summary>
public class KanranSyaGondoraRigidPivot : MonoBehaviour
{
    void start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
