/*
 * Tap handler that unloads the "wsimulator" scene through SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchSTART : MonoBehaviour
{
  
  public void OnTap()
    {
   
        SceneManager.UnloadScene("wsimulator");

    }
}
