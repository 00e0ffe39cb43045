/*
 * Spins this object about its up axis from a coroutine started in Start, turning rotateSpeed
 * degrees per second of elapsed time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransformRotator : MonoBehaviour
{
    public float rotateSpeed = 0.2f;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(RotateMe());
    }

  
   
    private IEnumerator RotateMe()
    {
        float time = Time.time;

        while (true)
        {
            // Turns the previous timestamp into the seconds elapsed since the last iteration.
            time = Time.time - time;

            transform.Rotate(Vector3.up * rotateSpeed * time);

            time = Time.time;
            yield return null;
        }
    }
}
