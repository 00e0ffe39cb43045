/*
 * Loading screen that loads the "wsimulator" scene asynchronously and shows its progress on a
 * slider. Start shows the localized label chosen from Localize.Instance, displays the app version
 * and starts the LoadData coroutine. LoadData holds scene activation until loading reaches its
 * ready point, then releases it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class LaunchLoad : MonoBehaviour
{
	AsyncOperation async;
	[SerializeField]
	private GameObject loadUI;
	[SerializeField]
	private Slider slider;
	[SerializeField]
	private Text NowLoadText;
	private int z = 0;
    [SerializeField]
    private Text VerText;

    [SerializeField]
    private GameObject[] LocalizeText;

    public void Start()
    {
		System.GC.Collect();

		loadUI.SetActive(true);

        // Index 0 is shown only for Japanese; any other language shows index 1.
        if (Localize.Instance.CurrentLanguage != "Japanese")
        {
            LocalizeText[0].SetActive(false);
            LocalizeText[1].SetActive(true);
        }
        else
        {
            LocalizeText[0].SetActive(true);
            LocalizeText[1].SetActive(false);
        }

        VerText.text = "Ver "+Application.version; 

        StartCoroutine("LoadData");

        Debug.Log("Launch  Load  Start ！！！！！！！！！！！！！！！！！！！！！！！！！！");
	}


	IEnumerator LoadData()
	{
		async = SceneManager.LoadSceneAsync("wsimulator");
		async.allowSceneActivation = false;

		while (!async.isDone&& slider.value < 1f)
		{			
			// While activation is held, progress stops at 0.9, so dividing by 0.9 maps that point
			// to a full slider. For example, progress 0.45 gives 0.5.
			float non = Mathf.Clamp01(async.progress / 0.9f);
			slider.value = non;
			yield return null;
		}

		Debug.Log("1");

		 NowLoadText.text = "加载完成";
		 Resources.UnloadUnusedAssets();
		 System.GC.Collect();

		// Waits two frames after showing the completion text before allowing activation.
		while(z<2)
		{
			z++;
			yield return null;
		}

		Debug.Log("2");

		async.allowSceneActivation = true;

		 NowLoadText.text = "请等待...";
	}
}
