using UnityEngine;

public class HidebyOS : MonoBehaviour
{
	[SerializeField] private bool ON = true;

	[SerializeField]
	private bool Android;
	[SerializeField]
	private bool iOS;

	/// <summary>
	/// Deactivates when ON is set and the running platform matches a set platform flag.
	/// </summary>
	void Awake()
	{
		if (!ON)
		{
			return;
		}

		if ((Android && Application.platform == RuntimePlatform.Android) ||
			(iOS && Application.platform == RuntimePlatform.IPhonePlayer))
		{
			this.gameObject.SetActive(false);
		}
	}
}
