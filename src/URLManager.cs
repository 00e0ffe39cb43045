/*
 * Keeps one scene-persistent object that hands URLs to Application.OpenURL. Instance lazily finds
 * the first URLManager in the scene and logs an error when there is none.
 */
using UnityEngine;

public class URLManager : MonoBehaviour
{
    private static URLManager instance;
    public static URLManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (URLManager)FindObjectOfType(typeof(URLManager));
                if (instance == null)
                {
                    Debug.LogError(typeof(URLManager) + "is nothing");
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Any other copy, such as one in a later-loaded scene, destroys its whole GameObject, so
        // only the found instance survives.
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    public void OpenURL(string URL)
    {
        Application.OpenURL(URL);
    }
}
