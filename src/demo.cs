using UnityEngine;

public class demo : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Opens the list in the system browser; intended for UI buttons.
    /// </summary>
    public void GoURL_FX() {
        Application.OpenURL("https://assets.example/lists/fx-series");
    }

    public void GoURL_Free() {
        Application.OpenURL("https://assets.example/lists/free-assets");
    }


}
