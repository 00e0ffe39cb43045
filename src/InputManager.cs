using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;//PUNの機能を使う為　


public class InputManager : MonoBehaviour
{
	public static InputManager Instance;

	public InputField inputField;

	void Awake()
	{
		Instance = this;
		// The InputField must be on this same GameObject.
		inputField = this.GetComponent<InputField>();
	}

	// Start is called before the first frame update
	void Start()
    {
        
    }

	public void InputName()
	{
		// Passes the current text unchanged, including an empty string.
		CharaMakeManager.Instance.SetName(inputField.text);
	}
}
