using UnityEngine;

/// <summary>
/// Holds two camera references; Awake and Update do nothing with them.
/// </summary>
public class AQUAS_CameraSwitcher : MonoBehaviour
{
    // public variables
    public GameObject camerappv1;
    public GameObject camerappv2;

    // Use this for initialization
    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
