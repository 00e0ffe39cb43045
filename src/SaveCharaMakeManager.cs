/*
 * MonoBehaviour whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class SaveCharaMakeManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
