/*
 * Routes every event from three ad utility components into a timestamped on-screen log and runs a
 * short quit sequence. On the first Update it finds the three utility objects by name, takes their
 * components and assigns this class's handlers as their callbacks. Each handler only formats a
 * Japanese status line with the app ID and passes it to addLog, which puts the newest entry at the
 * top of logText. Update also walks sceneState from QUIT_WAIT to QUIT to END, one step per frame,
 * and calls Application.Quit on the QUIT step.
 */
using System;
using UnityEngine;

[Serializable]
public class AdfurikunSample : MonoBehaviour
{
	private SCENE_STATE sceneState = SCENE_STATE.MAIN;

	private bool initialized;

	private string logText = string.Empty;

	private AdfurikunMovieRewardUtility rewardUtility;

	private AdfurikunMovieInterstitialUtility interstitialUtility;

	private AdfurikunMovieNativeAdViewUtility nativeAdViewUtility;

	public virtual void Update()
	{
		// Setup runs lazily on the first frame, not in Awake. The flag is set before the lookups,
		// so this block runs at most once even if a lookup below throws.
		if (!this.initialized)
		{
			this.initialized = true;
			// GameObject.Find matches active objects by exact name only. If any of these three is
			// missing or inactive, it returns null and the GetComponent call after it throws.
			GameObject gameObject = GameObject.Find("AdfurikunMovieRewardUtility");
			GameObject gameObject2 = GameObject.Find("AdfurikunMovieInterstitialUtility");
			GameObject gameObject3 = GameObject.Find("AdfurikunMovieNativeAdViewUtility");
			this.rewardUtility = gameObject.GetComponent<AdfurikunMovieRewardUtility>();
			this.interstitialUtility = gameObject2.GetComponent<AdfurikunMovieInterstitialUtility>();
			this.nativeAdViewUtility = gameObject3.GetComponent<AdfurikunMovieNativeAdViewUtility>();
			// Each assignment replaces whatever callback the field held before, so these handlers
			// are the only receivers for the events wired here.
			this.rewardUtility.onNotPrepared = new Action<string>(this.onRewardNotPrepared);
			this.rewardUtility.onPrepareSuccess = new Action<string>(this.onRewardPrepareSuccess);
			this.rewardUtility.onStartPlaying = new Action<string, string>(this.onRewardStartPlaying);
			this.rewardUtility.onFinishPlaying = new Action<string, string>(this.onRewardFinishPlaying);
			this.rewardUtility.onFailedPlaying = new Action<string, string>(this.onRewardFailedPlaying);
			this.rewardUtility.onCloseAd = new Action<string, string>(this.onRewardCloseAd);
			this.interstitialUtility.onNotPrepared = new Action<string>(this.onNotPrepared);
			this.interstitialUtility.onPrepareSuccess = new Action<string>(this.onPrepareSuccess);
			this.interstitialUtility.onStartPlaying = new Action<string, string>(this.onStartPlaying);
			this.interstitialUtility.onFinishPlaying = new Action<string, string>(this.onFinishPlaying);
			this.interstitialUtility.onFailedPlaying = new Action<string, string>(this.onFailedPlaying);
			this.interstitialUtility.onCloseAd = new Action<string, string>(this.onCloseAd);
			this.nativeAdViewUtility.onLoadFinish = new Action<string>(this.onLoadFinish);
			this.nativeAdViewUtility.onLoadError = new Action<string, string>(this.onLoadError);
			this.nativeAdViewUtility.onPlayStart = new Action<string>(this.onPlayStart);
			this.nativeAdViewUtility.onPlayFinish = new Action<string, bool>(this.onPlayFinish);
			this.nativeAdViewUtility.onPlayError = new Action<string, string>(this.onPlayError);
			this.addLog("読込開始");
		}
		// MAIN does nothing here. Quitting starts only when sceneState is set to QUIT_WAIT, and
		// END is inert.
		SCENE_STATE sceneState = this.sceneState;
		if (sceneState != SCENE_STATE.MAIN)
		{
			if (sceneState != SCENE_STATE.QUIT_WAIT)
			{
				if (sceneState == SCENE_STATE.QUIT)
				{
					// The state moves to END before Quit, so later Update calls made before the
					// application actually stops do not call Quit again.
					this.sceneState = SCENE_STATE.END;
					Application.Quit();
				}
			}
			else
			{
				// QUIT_WAIT only advances to QUIT. Application.Quit therefore runs on the
				// following frame, not the current one.
				this.sceneState = SCENE_STATE.QUIT;
			}
		}
	}

	public virtual void onRewardNotPrepared(string appID)
	{
		this.addLog(appID + ":準備が未完了");
	}

	public virtual void onRewardPrepareSuccess(string appID)
	{
		this.addLog(appID + ":準備完了");
	}

	/// <summary>
	/// This is the only reward handler that puts adnetworkKey into the log text; the other
	/// two-argument reward handlers ignore it.
	/// </summary>
	public virtual void onRewardStartPlaying(string appID, string adnetworkKey)
	{
		this.addLog(string.Concat(new string[]
		{
			appID,
			":再生開始(",
			adnetworkKey,
			")"
		}));
	}

	public virtual void onRewardFinishPlaying(string appID, string adnetworkKey)
	{
		this.addLog(appID + ":再生完了");
	}

	public virtual void onRewardFailedPlaying(string appID, string adnetworkKey)
	{
		this.addLog(appID + ":再生失敗");
	}

	public virtual void onRewardCloseAd(string appID, string adnetworkKey)
	{
		this.addLog(appID + ":動画を閉じた");
	}

	public virtual void onNotPrepared(string appID)
	{
		this.addLog(appID + ":インタースティシャル準備が未完了");
	}

	public virtual void onPrepareSuccess(string appID)
	{
		this.addLog(appID + ":インタースティシャル準備完了");
	}

	public virtual void onStartPlaying(string appID, string adnetworkKey)
	{
		this.addLog(string.Concat(new string[]
		{
			appID,
			":インタースティシャル再生開始(",
			adnetworkKey,
			")"
		}));
	}

	public virtual void onFinishPlaying(string appID, string adnetworkKey)
	{
		this.addLog(appID + ":インタースティシャル再生完了");
	}

	public virtual void onFailedPlaying(string appID, string adnetworkKey)
	{
		this.addLog(appID + ":インタースティシャル再生失敗");
	}

	public virtual void onCloseAd(string appID, string adnetworkKey)
	{
		this.addLog(appID + ":インタースティシャル動画を閉じた");
	}

	public virtual void onLoadFinish(string appID)
	{
		this.addLog(appID + ":ネイティブ広告の読み込み成功");
	}

	public virtual void onLoadError(string appID, string errorCode)
	{
		this.addLog(appID + ":ネイティブ広告の読み込み失敗, エラーコード:" + errorCode);
	}

	public virtual void onPlayStart(string appID)
	{
		this.addLog(appID + ":ネイティブ広告の再生開始");
	}

	/// <summary>
	/// Concatenating the bool writes "True" or "False" into the log line.
	/// </summary>
	public virtual void onPlayFinish(string appID, bool isVideo)
	{
		this.addLog(appID + ":ネイティブ広告の再生完了, isVideo:" + isVideo);
	}

	public virtual void onPlayError(string appID, string errorCode)
	{
		this.addLog(appID + ":ネイティブ広告の再生失敗, エラーコード:" + errorCode);
	}

	/// <summary>
	/// Each entry is wrapped in a size-18 rich-text tag with the local time and prepended to the
	/// log, so the newest line comes first. For example, addLog("x") at 14:03:05 on an empty log
	/// gives "&lt;size=18&gt;14:03:05: x&lt;/size&gt;\n".
	/// </summary>
	private void addLog(object str)
	{
		this.logText = string.Concat(new object[]
		{
			"<size=18>",
			DateTime.Now.ToString("HH:mm:ss: "),
			str,
			"</size>\n",
			this.logText
		});
	}

	public virtual void Main()
	{
	}
}
