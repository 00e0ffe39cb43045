/*
 * Copies an int argument from a UI press onto the SystemManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSentakuSi : MonoBehaviour
{
	public void OnSentakuPress(int Sentaku)
	{
		// Each call overwrites the previous value, so only the latest press is kept.
		SystemManager.Instance.ChoiceSentakusi = Sentaku;
	}
}
