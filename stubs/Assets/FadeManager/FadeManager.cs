// Stand-in for the FadeManager asset: LoadScene waits the fade time (real seconds), then loads the scene.
// It keeps itself across scenes; when no scene holds one, Instance makes one.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeManager : MonoBehaviour
{
    private static FadeManager instance;

    public static FadeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<FadeManager>();
                if (instance == null)
                {
                    instance = new GameObject("FadeManager").AddComponent<FadeManager>();
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(string scene, float interval)
    {
        StartCoroutine(TransScene(scene, interval));
    }

    private IEnumerator TransScene(string scene, float interval)
    {
        yield return new WaitForSecondsRealtime(interval);
        SceneManager.LoadScene(scene);
    }
}
