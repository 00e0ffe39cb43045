using UnityEngine;

public class HidebyOS : MonoBehaviour
{
	[SerializeField] private bool ON = true;

	[SerializeField]
	private bool Android;
	[SerializeField]
	private bool iOS;

	/// <summary>
	/// Deactivates when both ON and Android are set. The check reads only these serialized flags.
	/// </summary>
	void Awake()
	{
		if (!ON)
		{
			return;
		}

		if (Android)
		{
			this.gameObject.SetActive(false);
		}
	}
}
