/*
 * Drives rewarded video ads through an AdfurikunMovieRewardUtility found in the scene. Awake
 * locates it by name, Start initializes it, and the first Update registers this object to receive
 * MovieRewardCallback. PlayMovieReward records an optional time scale and plays a video only if
 * one is ready. The callback pauses time and mutes sound while the video plays, restores both on
 * failure or close, and switches to landscape one second after a close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdsManager : MonoBehaviour
{
	public static AdsManager Instance;

	#region inspector変数

	[SerializeField]
	private bool Test;//テスト広告設定

	#endregion

	#region private変数
	private AdfurikunMovieRewardUtility adutil = null;

    private bool initialized = false;
    private SCENE_STATE sceneState_ = SCENE_STATE.MAIN;

    /// <summary>
    /// -1 means leave Time.timeScale untouched; any other value is the scale restored when the
    /// video fails or closes.
    /// </summary>
    private float tScale = -1f;

	/// <summary>
	/// 結果出力テキスト
	/// </summary>
	[SerializeField]
    string resultText;

	enum SCENE_STATE
	{
		MAIN, QUIT_WAIT, QUIT, END,
	}

	#endregion


	#region 初期化


	public void Awake()
	{
		Instance = this;
		
		// ゲームオブジェクトを取得して、コンポーネントを取得します
		GameObject obj_util = GameObject.Find("AdfurikunMovieRewardUtility");
		// Falls back to the name Unity gives an instantiated copy of a prefab.
		if (obj_util == null)
		{
			obj_util = GameObject.Find("AdfurikunMovieRewardUtility(Clone)");
		}

		// The null check on adutil keeps any reference that is already set.
		if (obj_util != null && adutil == null)
		{
			adutil = obj_util.GetComponent<AdfurikunMovieRewardUtility>();
		}
	}

	void Start()
	{
		// 動画リワードの初期化を実行します
		adutil.initializeMovieReward();
	}

	/// <summary>
	/// 広告の再生
	/// </summary>
	public void PlayMovieReward(float Tscale = -1f)
    {
        //timeScaleを変更するときに変更する時間を格納
        tScale = Tscale;
        // 動画が準備ができたかチェックして、準備できたら、その場で再生してください
        if (adutil.isPreparedMovieReward())
		{
			// Nothing is queued when no ad is ready, so the call is dropped, but tScale has
			// already been overwritten.
			adutil.playMovieReward();
		}
	}

	/// <summary>
	/// Polls every 0.2 seconds until an ad is prepared, then plays it; this only runs when started
	/// as a coroutine.
	/// </summary>
	private IEnumerator StartMovie()
	{
		//動画の読み込みが完了したら動画を流すように
		while (!adutil.isPreparedMovieReward())
		{
			yield return new WaitForSeconds(0.2f);
		}
		adutil.playMovieReward();
	}

	#endregion

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		// 初期化
		if (!initialized)
		{
			// Setting the flag first means the callback target is registered only on the first
			// frame.
			initialized = true;

			//コールバックの設置
			adutil.setMovieRewardSrcObject(this.gameObject);
		}
        // A QUIT_WAIT state advances one step per frame, to QUIT on the next Update and to END on
        // the one after; MAIN and END stay as they are.
        switch (sceneState_)
        {
            case SCENE_STATE.QUIT_WAIT: sceneState_ = SCENE_STATE.QUIT; break;
            case SCENE_STATE.QUIT: sceneState_ = SCENE_STATE.END; break;
        }
    }
	#region リワード動画コールバック

	/// <summary>
	/// リワード動画コールバック
	/// </summary>
	private void MovieRewardCallback(System.Collections.ArrayList vars)
	{
		// システムから通知されたイベント状態はここで受け取れます
		// 注意：一部のイベント状態は初期化状態によってそもそも通知されない場合があります

		int eventState = (int)vars[0];
		// vars must hold an int state followed by two strings; any other element type makes these
		// casts throw.
		string appID = (string)vars[1];
		string networkKey = (string)vars[2];

		//switch文で現在の動画の流れを記録
		switch (eventState)
		{
            case 1:
				// 準備完了時に呼ばれます
				resultText = "Adfuri リワード動画：準備完了" + "\n";
				Debug.Log(resultText);
				break;

            case 2:
				// 再生開始された時に呼ばれます
				if (tScale != -1f)
				{
					// Example: PlayMovieReward(1f) followed by a start sets timeScale to 0, and a
					// close sets it back to 1; with the default -1, time keeps running.
					Time.timeScale = 0;
				}
				// Only the failure and close cases undo this mute, so a completed video leaves
				// sound muted until it is closed.
				SingletonMonoBehaviour<SoundManager>.Instance.volume.mute = true;
				resultText = "Adfuri リワード動画：再生開始" + "\n";
				Debug.Log(resultText);
				break;

            case 3:
				// 再生完了時に呼ばれます
				resultText = "Adfuri リワード動画：再生完了" + "\n";
				Debug.Log(resultText);

				break;

            case 4:
				// 再生失敗時に呼ばれます
				if (tScale != -1f)
				{
					Time.timeScale = tScale;
				}
				SingletonMonoBehaviour<SoundManager>.Instance.volume.mute = false;
				resultText = "Adfuri リワード動画：再生失敗" + "\n";
				Debug.Log(resultText);
				break;

            case 5:
				// 動画を閉じたときに呼ばれます
				if (tScale != -1f)
				{
					Time.timeScale = tScale;
				}
				SingletonMonoBehaviour<SoundManager>.Instance.volume.mute = false;

				resultText = "Adfuri リワード動画：動画を閉じた" + "\n";
				Debug.Log(resultText);

				// The method is named as a string, so renaming OrientationLandscapeInvoke breaks
				// this call without a compile error; Invoke's delay runs on scaled time, which has
				// just been restored.
				Invoke("OrientationLandscapeInvoke", 1);

				break;

			default:
				// 広告が表示されない時など。リワードが付与されない事象が起こる時にこのログ表示になります
				resultText = "Adfuri リワード動画：その他" + "\n";
				Debug.Log(resultText);
				break;
		}
	}

	void OrientationLandscapeInvoke()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}
	#endregion
}
