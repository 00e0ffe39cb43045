using UnityEngine;

/// <summary>
/// Holds only a static Instance, which the most recent Awake overwrites.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;


	private void Awake()
	{
		Instance = this;
	}
	// Start is called before the first frame update
	void Start()
	{
        
	}

    // Update is called once per frame
    void Update()
    {
       
    }
}
