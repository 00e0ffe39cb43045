/*
 * Routes the settings, character-make, title and ad-window UI controls to the game's singleton
 * managers, usually playing a click sound first. Most handlers pass the call straight on. The ones
 * with logic step the main camera's far clip plane through fixed distances, flip a button's ON/OFF
 * label and return the new state, step camera speeds in two-decimal increments, and rotate the
 * main light through nine angles. Unlocks happen in two steps: a ButtonShowUnlock method records
 * an item type and index on a CanvasAdsUnlockManager, then a matching Handle method reads that
 * record back and applies the unlock. The Handle method runs directly in debug mode, or is named
 * to JavaShowAd. Start buttons likewise store a choice key on CanvasPlayVideoAd that
 * Button_PlayAdsWindowOnStart reads later.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;



public class ButtonSetting : MonoBehaviour
{
	/// <summary>
	/// Stores this component as the static instance. When several buttons carry ButtonSetting,
	/// whichever woke last wins, so methods that act on their own child Text or parent Canvas must
	/// be wired on the specific button rather than reached through Instance.
	/// </summary>
	public void Awake()
	{
		instance = this;
	}
	void PlayButtonSound()
	{
		SoundManager.Instance.PlaySe ("itemmodesem");
	}
	void PlayButtonSoundEnter()
	{
		SoundManager.Instance.PlaySe ("se_button_enter");
	}
	public void OnClickBack()
	{
		// Volume is saved here and also when moving to game settings, status or trophies, but not
		// when opening system settings.
		PlayButtonSound ();
		SystemManager.Instance.SettingBack ();
		SoundManager.Instance.SaveVolumeAll ();
	}
	public void OnClickSystem()
	{
	    PlayButtonSound();
		SystemManager.Instance.ShowSystemSetting ();
	}
	public void OnClickGameSetting()
	{
	    PlayButtonSound();
		SystemManager.Instance.ShowGameSetting ();
		SoundManager.Instance.SaveVolumeAll ();
		CanvasSystemMassageManager.Instance.gameObject.SetActive (false);
	}
	public void OnClickStatus()
	{
	    PlayButtonSound();
		// The banner hide is guarded because AdmobManager may be absent; the other singletons are
		// used unguarded and must exist. Game settings are hidden before the status view opens for
		// SystemManager's current character, and the message canvas is switched off last.
		if(AdmobManager.Instance != null) AdmobManager.Instance.AdmobBannerHide ();
		SystemManager.Instance.HideGameSetting ();
		StatusManager.Instance.ShowStatus(SystemManager.Instance.m_Character);
		SoundManager.Instance.SaveVolumeAll ();
		CanvasSystemMassageManager.Instance.gameObject.SetActive (false);
	}
	public void OnClickTrophy()
	{
		PlayButtonSound();
		if(AdmobManager.Instance != null) AdmobManager.Instance.AdmobBannerHide ();
		SystemManager.Instance.HideGameSetting ();
		CanvasTrophyManager.Instance.Show ();
		SoundManager.Instance.SaveVolumeAll ();
		CanvasSystemMassageManager.Instance.gameObject.SetActive (false);
	}
	public void OnClickWarpSchlGate()
	{
		// Each warp handler takes the same two steps: move to the named warp point held on
		// SystemManager, then close the settings screen. A new destination needs a new field on
		// SystemManager and a copy of this pair.
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSchlGate);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpSchlEntrance()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSchlEntrance);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpSchl2F()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSchl2F);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpSchl3F()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSchl3F);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpSchlOkujou()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSchlOkujou);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpSchlGym()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSchlGym);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpSchlGround()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSchlGround);
		SystemManager.Instance.SettingBack ();
	}
	//プール
	public void OnClickWarpSchlPool()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSchlPool);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpConvenienceStore()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointConvenienceStore);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpHome()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointHome);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpHomeBoy()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointHomeBoy);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpCafe1()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointCafe1);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpCakeShop()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointCakeShop);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpSakumaCorporation()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSakumaCorporation);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpHospital()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointHospital);
		SystemManager.Instance.SettingBack ();
	}
	//交番
	public void OnClickWarpKoban()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointKoban);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpSushi()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointSushi);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpPark1()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointPark1);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpYuenchi()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointYuenchi);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpTekkoujo()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointTekkoujo);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpCarRepairShop()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointCarRepairShop);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpHarbor()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointHarbor);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpChapel()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointChapel);
		SystemManager.Instance.SettingBack ();
	}
	//旅館
	public void OnClickWarpMomogumi()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointMomogumi);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpYuhodo()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointYuhodo);
		SystemManager.Instance.SettingBack ();
	}
	public void OnClickWarpJinja()
	{
		PlayButtonSound();
		SystemManager.Instance.Warp (SystemManager.Instance.WarpPointJinja);
		SystemManager.Instance.SettingBack ();
	}
	public void OnDropdownChanged_CameraFar(int vl)
	{
	    PlayButtonSound();
		// Maps dropdown index to far clip distance: 0→50, 1→70, 2→100, 3→140, 4→210; any other
		// index leaves the plane unchanged. Unlike the step buttons further down, this path does
		// not pass the value to SystemSettingManager.SetFarClip.
		if (vl == 0) {
			Camera.main.farClipPlane = 50;
		}
		if (vl == 1) {
			Camera.main.farClipPlane = 70;
		}
		if (vl == 2) {
			Camera.main.farClipPlane = 100;
		}
		if (vl == 3) {
			Camera.main.farClipPlane = 140;
		}
		if (vl == 4) {
			Camera.main.farClipPlane = 210;
		}
	}
	public void OnClickNextTime()
	{
	    PlayButtonSound();
		// Order: advance the time, reset the shared static frame counter to 0, then raise the AI
		// time-update flag.
		SystemManager.Instance.NextTime ();
		SystemManager.FrameCnt = 0;
		SystemManager.Instance.AItime_UpdateFlagON ();
	}


	public void OnClickCharaChange(int CharaNum)
	{
	    // Index 0 selects the boy and 1 the girl, copying the matching name from DestroyManager
	    // and setting CurrentPlayerSix to the matching tag. Any other index leaves those fields as
	    // they were but is still passed on to ChangeSelectCharacter.
	    if(CharaNum == 0) 
	    {
	    	DestroyManager.Instance.CurrentPlayerName = DestroyManager.Instance.BoyName;
	    	DestroyManager.Instance.CurrentPlayerSix = "boy";
	    }
	    if(CharaNum == 1) 
	    {
	    	DestroyManager.Instance.CurrentPlayerName = DestroyManager.Instance.GirlName;
	    	DestroyManager.Instance.CurrentPlayerSix = "girl";
	    }
	    PlayButtonSoundEnter();
		SystemManager.Instance.ChangeSelectCharacter (CharaNum);
	}
	public void OnClick_StudentsMinus()
	{
	    PlayButtonSound();
		StudentManager.Instance.StudentsMinus ();
	}
	public void OnClick_StudentsPlus()
	{
	    PlayButtonSound();
		StudentManager.Instance.StudentsPlus ();
	}
	public void OnClick_CharaOFF(int CharaNum)
	{
	    PlayButtonSound();
		// Turns off mobs and the other main characters and removes the yakuza AI in one go; unlike
		// the per-group handlers below, it reads no label and has no ON path.
		SystemManager.Instance.CharaOff_MobAll();
		SystemManager.Instance.CharaOff_OtherMain ();
		YakuzaEventManager.Instance.DestroyAI();
	}
	public void OnClick_CharaBoysOFF(int CharaNum)
	{
	    PlayButtonSound();
		// Each per-group handler flips its own button's label first and passes the resulting state
		// on, which keeps the label and the group's state paired; true means the label now reads
		// ON.
		bool onoff = ButtonTextReplaceONOFF();
		SystemManager.Instance.CharaOff_Boys (onoff);
	}
	public void OnClick_CharaGirlsOFF(int CharaNum)
	{
	    PlayButtonSound();
		bool onoff = ButtonTextReplaceONOFF();
		SystemManager.Instance.CharaOff_Girls (onoff);
	}
	public void OnClick_CharaTeacherOFF(int CharaNum)
	{
	    PlayButtonSound();
		bool onoff = ButtonTextReplaceONOFF();
		SystemManager.Instance.CharaOff_Teachers (onoff);
	}
	public void OnClick_CharaClerkOFF(int CharaNum)
	{
	    PlayButtonSound();
		bool onoff = ButtonTextReplaceONOFF();
		SystemManager.Instance.CharaOff_Clerks (onoff);
	}
	public void OnClick_CharaPoliceOFF(int CharaNum)
	{
	    PlayButtonSound();
		bool onoff = ButtonTextReplaceONOFF();
		SystemManager.Instance.CharaOff_Police (onoff);
	}
    public void CharaEnemyOFF()
    {
	    PlayButtonSound();
		bool onoff = ButtonTextReplaceONOFF();
		SystemManager.Instance.CharaOff_Enemy (onoff);
    }
	public void OnClick_CarOFF(int CharaNum)
	{
	    PlayButtonSound();
		bool onoff = ButtonTextReplaceONOFF();
		SystemManager.Instance.CarOff (onoff);
		// Besides toggling cars, the new state is recorded in SystemSettingManager.CarON.
		SystemSettingManager.Instance.CarON = onoff;
	}
	bool ButtonTextReplaceONOFF()
	{
	    PlayButtonSound();
		// Decides state from the first Text under this button. Text containing OFF after its first
		// character becomes ON and returns true; anything else has ON replaced by OFF and returns
		// false. Example: 'Cars OFF' has OFF at index 5, so it becomes 'Cars ON' and returns true,
		// while 'Cars ON' becomes 'Cars OFF' and returns false.
		Text txt = GetComponentInChildren<Text>();
		if(txt.text.IndexOf("OFF") > 0)
		{
			txt.text = txt.text.Replace("OFF", "ON");
			return true;
		}
		else
		{
			txt.text = txt.text.Replace("ON", "OFF");
			return false;
		}
	}
    public void ButtonShowUnlockCharaChange(int cnum)
    {
        // Unlocked characters switch straight away. Locked ones open the ad unlock canvas with
        // type CharaChange and this index, which ButtonPlayMovieAndUnLockHandle later reads back
        // as UnlockNum. cnum must be a valid index into Unlock_Chara.
        if(SaveGameManager.Instance.Unlock_Chara[cnum])
        {
            OnClickCharaChange(cnum);
        }else
        {
		    PlayButtonSound();
            CanvasAdsUnlockManager.Instance.gameObject.SetActive(true);
            CanvasAdsUnlockManager.Instance.SetUnlockItem(CanvasAdsUnlockManager.Type.CharaChange, cnum);
        }
    }
    //ボタンで動画再生
	public void ButtonPlayMovieAndUnLock()
	{
		// In debug mode the reward is granted immediately. The window is then closed and the ad
		// requested with the handler named as a string, so renaming ButtonPlayMovieAndUnLockHandle
		// means changing this argument too.
		if(DestroyManager.Instance.isDebug)
		{	
			ButtonPlayMovieAndUnLockHandle("");
		}	
		CloseThisWindow();
		DestroyManager.Instance.JavaShowAd("DestroyManager", "ButtonPlayMovieAndUnLockHandle", 0);
	}

	public void ButtonPlayMovieAndUnLockHandle(string msg)
	{
		PlayButtonSoundEnter();
		// Reward step: unlocks the character index stored on the unlock canvas by
		// ButtonShowUnlockCharaChange, saves the unlock list, then has the game settings canvas
		// redraw its lock state. It relies on that index having been set first.
		int rewardKey = CanvasAdsUnlockManager.Instance.UnlockNum;

		SaveGameManager.Instance.Unlock_Chara[rewardKey] = true;
		SaveGameManager.Instance.SaveUnlockChara();
		CanvasGameSettingManager.Instance.UnlockRedraw();
    }
	public void ButtonCloseRadar ()
	{
		// Hides the radar camera. Fog is turned back on only when SystemManager.FogBU is true;
		// otherwise fog is left as it is.
		MapCamera.Instance.Show(false);
		if (SystemManager.Instance.FogBU) {
			RenderSettings.fog = true;
		}
	}
	public void OnClick_CarRepair(int CarNum)
	{
	    PlayButtonSound();
        CarManager.Instance.ResetMyCars(CarNum);
	}
	//カメラ遠距離
	public void OnClick_FarNear()
	{
	    PlayButtonSound();
		// Steps one level nearer along 280→210→140→100→70→50 using lower bounds, so an in-between
		// value drops below its band: 120 passes the ≥100 test and becomes 70. At a value below 70
		// nothing matches and the plane stays put. The result is then passed to
		// SystemSettingManager when one exists.
		if(  Camera.main.farClipPlane >=280)
		{
			Camera.main.farClipPlane = 210;
		}else
		if(  Camera.main.farClipPlane >=210)
		{
			Camera.main.farClipPlane = 140;
		}else
		if(  Camera.main.farClipPlane >=140)
		{
			Camera.main.farClipPlane = 100;
		}
        else
        if( Camera.main.farClipPlane >=100)
		{
			Camera.main.farClipPlane = 70;
		}else
		if( Camera.main.farClipPlane >=70)
		{
			Camera.main.farClipPlane = 50;
		}

		if(SystemSettingManager.Instance != null)
			SystemSettingManager.Instance.SetFarClip(Camera.main.farClipPlane);
	}
	public void OnClick_FarAway()
	{
	    PlayButtonSound();
		// Steps one level farther using exact matches, so only the listed distances move:
		// 50→70→100→140→210→280. 280, or any other value such as 120, stays unchanged.
		if(Camera.main.farClipPlane == 50)
		{
			Camera.main.farClipPlane = 70;
		}else
		if(Camera.main.farClipPlane == 70)
		{
			Camera.main.farClipPlane = 100;
		}else
		if(Camera.main.farClipPlane == 100)
		{
			Camera.main.farClipPlane = 140;
		}else
		if(Camera.main.farClipPlane == 140)
		{
			Camera.main.farClipPlane = 210;
		}else
		if(Camera.main.farClipPlane == 210)
		{
			Camera.main.farClipPlane = 280;
		}

		if(SystemSettingManager.Instance != null)
			SystemSettingManager.Instance.SetFarClip(Camera.main.farClipPlane);
	}
	//言語設定
	public void ButtonChangeLanguage()
	{
		PlayButtonSound();
		// Toggles between two languages: English switches to Japanese, and any other current
		// language, Japanese included, switches to English.
		if(Localize.Instance.CurrentLanguage == "English")
		{
			Localize.Instance.ChangeLanguage("Japanese");
		}else
		{
			Localize.Instance.ChangeLanguage("English");
		}
		//ボタンの文字ラベルを書き直し
		GetComponentInChildren<Text>().text = "Language:"+Localize.Instance.CurrentLanguage;
		
		// Turning a canvas off and on again makes Unity run OnDisable and OnEnable on its
		// components, re-running whatever they do on enable. In game, SystemManager exists and
		// this button's own parent canvas is cycled; on the title screen, TitleManager's system
		// canvas is cycled instead.
		if(SystemManager.Instance != null)
		{
			Canvas canvasSys = GetComponentInParent<Canvas>();
			canvasSys.gameObject.SetActive(false);
			canvasSys.gameObject.SetActive(true);
		}else
		{
			TitleManager.Instance.CanvasSystem.SetActive(false);
			TitleManager.Instance.CanvasSystem.SetActive(true);
		}
		
		if(CanvasUIRedrawManager.Instance != null)
		CanvasUIRedrawManager.Instance.RedrawUILocalize ();
	}
	public void ButtonHelp()
	{
	    // Sets the time scale to 0, pausing scaled time before the help view opens; nothing in
	    // this class sets it back.
	    Time.timeScale = 0;
		CanvasHelpManager.Instance.Show();
	}
	public void ButtonPlayMovieAndRespawn()
	{
		// Same debug-then-ad pattern as ButtonPlayMovieAndUnLock, with
		// ButtonPlayMovieAndRespawnHandle as the named callback.
		if(DestroyManager.Instance.isDebug)
		{	
			ButtonPlayMovieAndRespawnHandle("");
		}	
		CloseThisWindow();
		DestroyManager.Instance.JavaShowAd("DestroyManager", "ButtonPlayMovieAndRespawnHandle", 0);
	}

	public void ButtonPlayMovieAndRespawnHandle(string msg)
	{
		
		// Respawns the player, re-enables the control canvas and repairs the car, in that order.
		SystemManager.Instance.RespawnPlayer();
		SystemManager.Instance.SousaCanvasActive(true);
		SystemManager.Instance.CarRepair();
	}
	public void ButtonBackToTitleOnCanvasPlayAds()
	{
		// Closes the ad window that contains this button before taking the normal title path.
		CloseThisWindow();
		ButtonTitle();
	}
	public void CloseThisWindow()
	{
		// Acts on the nearest Canvas above this button, so it must be invoked on a button inside
		// the window to close, not through Instance.
		GetComponentInParent<Canvas>().gameObject.SetActive(false);
	}
	public void CloseThisWindow_AndShowTPC()
	{
		CloseThisWindow();
		SystemManager.Instance.SousaCanvasActive(true);
	}
	#region CharaMake



	public void ButtonChangeHair()
    {
       PlayButtonSound();
        CharaMakeCanvasManager.Instance.ShowHair();
    }
	public void ButtonChangeCloth()
    {
        PlayButtonSound();
		CharaMakeCanvasManager.Instance.ShowCloth();
    }
    public void ButtonChangeAcce()
    {
        PlayButtonSound();
        CharaMakeCanvasManager.Instance.ShowAcce();
	}
	public void ButtonChangeGlasses()
    {
        PlayButtonSound();
        CharaMakeCanvasManager.Instance.ShowGlasses();
	}
	public void ButtonChangeEye()
	{
	    PlayButtonSound();
		CharaMakeCanvasManager.Instance.ShowEye();
	}
	public void ButtonChangeFace()
	{
	    PlayButtonSound();
		CharaMakeManager.Instance.ChangeFace (-1);
	}
    //アンロック画面へ移行
    public void ButtonShowUnlockCloth(int i)
    {
		Debug.Log("CharaMakeManager.Instance.GetisLockCloth("+i+")" + CharaMakeManager.Instance.GetisLockCloth(i));
     
        // Unlocked items are applied at once. Locked ones open CharaMakeManager's unlock canvas,
        // recording type Cloth and this index for ButtonUnlockHandle to read back. The hair,
        // glasses and accessory versions follow the same pattern but first return silently, with
        // no sound, when their CanChange check fails.
        if (CharaMakeManager.Instance.GetisLockCloth(i) == false)
        {
            ButtonChangeCloth(i);
        }
        else
        {
			PlayButtonSound();
			CharaMakeManager.Instance.CanvasPlayMovieUnlock.SetActive(true);
			CharaMakeManager.Instance.CanvasPlayMovieUnlock.GetComponent<CanvasAdsUnlockManager>().SetUnlockItem(CanvasAdsUnlockManager.Type.Cloth , i);
        }
    }
    public void ButtonShowUnlockHair(int i)
    {
        //解除対象是否
		if(!CharaMakeManager.Instance.CanChangeHairCloth())
			return;
        
		Debug.Log("CharaMakeManager.Instance.GetisLockHair("+i+")" + CharaMakeManager.Instance.GetisLockHair(i));


        if (CharaMakeManager.Instance.GetisLockHair(i) == false)
        {
            ButtonChangeHair(i);
        }
        else
        {
			PlayButtonSound();
			CharaMakeManager.Instance.CanvasPlayMovieUnlock.SetActive(true);
			CharaMakeManager.Instance.CanvasPlayMovieUnlock.GetComponent<CanvasAdsUnlockManager>().SetUnlockItem(CanvasAdsUnlockManager.Type.Hair , i);
        }
    }
    public void ButtonShowUnlockGlasses(int i)
    {
        //解除対象是否
		if(!CharaMakeManager.Instance.CanChangeGlassesCloth())
			return;

		Debug.Log("CharaMakeManager.Instance.GetisLockGlasses("+i+")" + CharaMakeManager.Instance.GetisLockGlasses(i));

        if (CharaMakeManager.Instance.GetisLockGlasses(i) == false)
        {
            ButtonChangeGlasses(i);
        }
        else
        {
			PlayButtonSound();
			CharaMakeManager.Instance.CanvasPlayMovieUnlock.SetActive(true);
			CharaMakeManager.Instance.CanvasPlayMovieUnlock.GetComponent<CanvasAdsUnlockManager>().SetUnlockItem(CanvasAdsUnlockManager.Type.Glasses , i);
        }
    }
    public void ButtonShowUnlockAcce(int i)
    {
        //解除対象であるか
		if(CharaMakeManager.Instance.CanChangeAcceCloth()!=true)
			return;
		Debug.Log("CharaMakeManager.Instance.GetisLockAcce("+i+")" + CharaMakeManager.Instance.GetisLockAcce(i));
		
        if (CharaMakeManager.Instance.GetisLockAcce(i) == false)
        {
            ButtonChangeHairAcce(i);
        }
        else
        {
			PlayButtonSound();
			CharaMakeManager.Instance.CanvasPlayMovieUnlock.SetActive(true);
			CharaMakeManager.Instance.CanvasPlayMovieUnlock.GetComponent<CanvasAdsUnlockManager>().SetUnlockItem(CanvasAdsUnlockManager.Type.Acce , i);
        }
    }
	//ボタンで動画再生
	public void ButtonUnlock()
	{
		// Same debug-then-ad pattern, but without closing a window first; the unlock canvas is
		// hidden inside ButtonUnlockHandle instead.
		if(DestroyManager.Instance.isDebug)
		{	
			ButtonUnlockHandle("");
		}	
		DestroyManager.Instance.JavaShowAd("DestroyManager", "ButtonUnlockHandle", 0);
	}

	public void ButtonUnlockHandle(string msg)
	{
		// Reads the type and index recorded by the ButtonShowUnlock methods from the component on
		// the unlock canvas, hides the canvas, then unlocks and immediately applies the item.
		// Accessories are applied through ButtonChangeHairAcce. The component is fetched before
		// its object is deactivated, and its fields stay readable afterwards.
		CanvasAdsUnlockManager manager = CharaMakeManager.Instance.CanvasPlayMovieUnlock.GetComponent<CanvasAdsUnlockManager>();

		PlayButtonSoundEnter();
		CharaMakeManager.Instance.CanvasPlayMovieUnlock.SetActive(false);
		int rewardKey = manager.UnlockNum;

		if (manager.Unlocktype == CanvasAdsUnlockManager.Type.Cloth)
        {
            CharaMakeManager.Instance.UnlockCloth(rewardKey);
            ButtonChangeCloth(rewardKey);
        }
        if (manager.Unlocktype == CanvasAdsUnlockManager.Type.Acce)
        {
            CharaMakeManager.Instance.UnlockAcce(rewardKey);
            ButtonChangeHairAcce(rewardKey);
        }
        if (manager.Unlocktype == CanvasAdsUnlockManager.Type.Glasses)
        {
            CharaMakeManager.Instance.UnlockGlasses(rewardKey);
            ButtonChangeGlasses(rewardKey);
        }
        if (manager.Unlocktype == CanvasAdsUnlockManager.Type.Hair)
        {
            CharaMakeManager.Instance.UnlockHair(rewardKey);
            ButtonChangeHair(rewardKey);
        }
    }

     #region カメラ
    public void Button_CameraXSpeedSet(float i)
    {
        // Rejects a step that would leave the X speed below 0.01 or above 1, then rounds to two
        // decimals to drop float drift: 0.35 + 0.1 gives about 0.45, times 100 rounds to 45, and
        // dividing back gives 0.45. The Y speed is passed through unchanged;
        // Button_CameraYSpeedSet mirrors this for Y.
        if (SaveGameManager.Instance.CameraSpeedX + i < 0.01f || SaveGameManager.Instance.CameraSpeedX + i > 1) return;
        float fl = Mathf.RoundToInt((SaveGameManager.Instance.CameraSpeedX + i) * 100);
        fl /= 100;

        SystemManager.Instance.CameraSpeedSet(fl, SaveGameManager.Instance.CameraSpeedY);
    }
    public void Button_CameraYSpeedSet(float i)
    {
        if (SaveGameManager.Instance.CameraSpeedY + i < 0.01f || SaveGameManager.Instance.CameraSpeedY + i > 1) return;
        float fl = Mathf.RoundToInt((SaveGameManager.Instance.CameraSpeedY + i) * 100);
        fl /= 100;

        SystemManager.Instance.CameraSpeedSet(SaveGameManager.Instance.CameraSpeedX, fl);
    }
    public void Button_CameraSpeedReset()
    {
        // Passes the current state of the look-joystick toggle to SystemManager rather than any
        // fixed speed values.
        SystemManager.Instance.CF2_LookJoySickONOFF(SystemSettingManager.Instance.LookJoyStickToggle.isOn);
    }
    #endregion
   
    /// <summary>
    /// These index overloads apply a chosen item directly and are also the apply step
    /// ButtonUnlockHandle calls right after an unlock.
    /// </summary>
    public void ButtonChangeCloth(int i)
    {
		PlayButtonSound();
		Debug.Log("Button i=" + i);
        CharaMakeManager.Instance.ChangeClothing(i, false);
    }
    public void ButtonChangeHair(int i)
    {
		PlayButtonSound();
		Debug.Log("Button i=" + i);
        CharaMakeManager.Instance.ChangeHair(i, true);
    }
    public void ButtonChangeGlasses(int i)
    {
		PlayButtonSound();
		Debug.Log("Button i=" + i);
        CharaMakeManager.Instance.ChangeGlasses(i);
	}
	public void ButtonChangeHairAcce(int i)
	{
		PlayButtonSound();
		Debug.Log("Button i=" + i);
        CharaMakeManager.Instance.ChangeHairAcce(i);
    }
    public void ButtonChangeColor(int i)
    {
		PlayButtonSound();
		Debug.Log("Button i=" + i);
        CharaMakeManager.Instance.ChangeColor(i, CharaMakeManager.Type.None);
    }
    public void ButtonChangeEyeMate(int i)
    {
		PlayButtonSound();
		Debug.Log("Button i=" + i);
		CharaMakeManager.Instance.ChangeEyeMate(i ,true);
    }
    //服、髪、目　などの色を変更するとき用、○全て色変更
    public void ButtonChangeEditingMaterial(int i)
    {
		PlayButtonSound();
		Debug.Log("Button i=" + i);
        CharaMakeManager.Instance.ChangeEditingMaterial(i);
    }
    //上のメソッドで色を変更後呼び出し
     //編集してるものに対してUVOffsetを変更 Materialに直接適応
    public void ButtonChangeUVOffset()
    {
		PlayButtonSound();
		CharaMakeManager.Instance.ChangeMaterialUVOffset();
	}
	public void ButtonAvator()
	{
		PlayButtonSoundEnter();
		FadeManager.Instance.LoadScene("CharaMake", 0.5f);
	}
    public void ButtonStart()
    {
		// Clears LoadFlag when a LoadGameManager exists, then fades into LoadGameLaunch.
		// ButtonLoad1GameOnTitle uses the same scene with LoadFlag set and slot 0.
		if(LoadGameManager.Instance!=null)
			LoadGameManager.Instance.LoadFlag = false;
		PlayButtonSoundEnter();
		FadeManager.Instance.LoadScene("LoadGameLaunch", 0.5f);
	}
	//キャラメイクからロードゲームを呼び出し実行
	public void ButtonStartFromCharaMake()
    {
		// Sets LoadFlag, saves with arguments 0 and 1, prepares the player character through
		// MakeTPC_Ready, then fades into Launch rather than LoadGameLaunch. The saves finish
		// before the scene load starts.
		if(LoadGameManager.Instance!=null)
			LoadGameManager.Instance.LoadFlag = true;
		PlayButtonSoundEnter();
		CharaMakeManager.Instance.Save(0);
		CharaMakeManager.Instance.Save(1);
		CharaMakeManager.Instance.MakeTPC_Ready();
        FadeManager.Instance.LoadScene("Launch", 0.5f);
    }

    public void ButtonChangeGender()
    {
		PlayButtonSound();
        CharaMakeManager.Instance.ChangeGender();
    }
	#endregion
	
	public void ButtonBackToTitleOnSystenSetting()
	{
	    PlayButtonSound();
		CanvasBackToTitle.Instance.gameObject.SetActive(true);
	}
	public void ButtonTitle()
	{
		PlayButtonSoundEnter();
		// When online, the flag is cleared and chat and Photon are disconnected before
		// SystemManager.Title runs; offline play goes straight to Title.
		if(DestroyManager.Instance.isOnLine)//オンラインの時
		{
        	DestroyManager.Instance.isOnLine = false;
			UIChat.instance.DisConnectChat();
			PhotonNetwork.Disconnect();
		}
        Debug.LogError("跳场景title");
        SystemManager.Instance.Title();
    }
	public void ButtonTitleOnCharaMake()
	{
		PlayButtonSoundEnter();
        // Saves with arguments 0 and 1, starts a one-second fade to Title, then destroys the
        // CharaMakeManager object, which Unity removes at the end of the current frame.
        CharaMakeManager.Instance.Save(0);
        CharaMakeManager.Instance.Save(1);

		FadeManager.Instance.LoadScene("Title", 1.0f);
		Destroy(CharaMakeManager.Instance.gameObject);
	}
	public void ButtonOpenURL(string url)
    {
		PlayButtonSoundEnter();
        URLManager.Instance.OpenURL(url);
    }
    public void ButtonReview()
    {
        string url = "https://play.google.com/store/apps/details?id=com.example.game";
        ButtonOpenURL(url);
    }
    public void ButtonOpenURLBugReport(string url)
    {
		ButtonOpenURL(url);
    }
	public void ButtonShowSystemSettingOnTitle(bool bl)
	{
		TitleManager.Instance.ShowSystemSetting (bl);
	}
	public void ButtonSave1Game()
	{
		PlayButtonSoundEnter();
		SaveGameManager.Instance.Save(false);
	}
	public void ButtonLoad1GameOnTitle()
	{
		PlayButtonSoundEnter();
		if(LoadGameManager.Instance!=null)
		{
			LoadGameManager.Instance.LoadSlot = 0;
			LoadGameManager.Instance.LoadFlag = true;
		}
		
			FadeManager.Instance.LoadScene("LoadGameLaunch", 1f);
	}
   
    public void ButtonNewGamePlayAds()
    {
        ButtonStart();
    }
    public void ButtonLoadGameTitlePlayAds()
    {
        ButtonLoad1GameOnTitle();
    }
    public void ButtonLoadGameAvatorPlayAds()
    {
        ButtonStartFromCharaMake();
    }
	public void Button_PlayAdsWindowOnStart()
	{
		// The key is the value Button_ShowCanvasVideoAd stored on CanvasPlayVideoAd: 0 starts a
		// new game, 1 loads from the title, 2 starts from character make. Other keys do nothing.
		int key = CanvasPlayVideoAd.Instance.GetInt();
		if(key == 0)
		{
            // On a first run, with no saved entries and Started false, Started is set and saved
            // with ES2 under 'Started', so this block is skipped while it stays true.
            // JoystickSetFlag is raised as well.
            if (SettingManager.Instance.Saved.GetLength(0) <= 0 &&! SettingManager.Instance.Started)//セーブ無とスタート初だったら
            {
                SettingManager.Instance.Started = true;
                ES2.Save(SettingManager.Instance.Started, "Started");
                SettingManager.Instance.JoystickSetFlag = true;
            }

            // Online new games load the wsimulator level through PhotonNetwork; offline ones take
            // the ButtonStart path.
            if (DestroyManager.Instance.isOnLine)
			{
				PhotonNetwork.LoadLevel("wsimulator");
			}else
			{
				ButtonNewGamePlayAds();
			}
		}
		if(key == 1)
		{
			ButtonLoadGameTitlePlayAds();
        }
		if(key == 2)
		{
			ButtonLoadGameAvatorPlayAds();
		}
	}
	public void Button_ShowCanvasVideoAd(int i)
	{
            // For a new game on a first run, the joystick chooser is shown too. Its buttons,
            // CanvasJoystickSlide and CanvasJoystickJoy, set JoystickON to false or true and hide
            // it again.
            if (i == 0 && SettingManager.Instance.Saved.GetLength(0) <= 0 && !SettingManager.Instance.Started)
            {
                CanvasJoystickManager.Instance.gameObject.SetActive(true);
            }

		CanvasPlayVideoAd.Instance.SetInt(i);
		CanvasPlayVideoAd.Instance.gameObject.SetActive(true);
	}
	public void Button_ShowCanvasClose()
	{
		CanvasPlayVideoAd.Instance.gameObject.SetActive(false);
	}
	public void ButtonUnlockGame(int num)
	{
	}
    #region 
    public void TestMeshMachi()
    {
        SystemManager.Instance.Mesh_Machi.SetActive(!(SystemManager.Instance.Mesh_Machi.activeSelf));
    }
    public void TestMeshSchool()
    {
        SystemManager.Instance.Mesh_School.SetActive(!(SystemManager.Instance.Mesh_School.activeSelf));
    }
    #endregion
    public void ShadowAngle()
	{
		// m_text holds the current step 0–8 as digits, and int.Parse throws if it holds anything
		// else. The step advances and wraps from 8 to 0. Step 0 keeps y at -19.2, and steps 1–8
		// set y to 20, 60, 100, 140, 180, 240, 280 and 320, with x fixed at 33.16 and z at 0.
		// Example: text '8' gives 9, which wraps to 0, so y becomes -19.2 and the label shows '0'.
		int rt = int.Parse(m_text.text);
		rt +=1;
		if (rt > 8) {rt = 0;}
		float x = 33.16f;
		float y = -19.2f;
		float z = 0;
		if(rt == 1){y =  20f;}
		if(rt == 2){y =  60f;}
		if(rt == 3){y =  100f;}
		if(rt == 4){y =  140f;}
		if(rt == 5){y =  180f;}
		if(rt == 6){y =  240f;}
		if(rt == 7){y =  280f;}
		if(rt == 8){y =  320f;}
		SystemManager.Instance.m_light.transform.rotation = Quaternion.Euler (x, y, z);
		m_text.text = rt.ToString ();
	}
	public void Help_PrevPage()
	{
		CanvasHelpManager.Instance.PrevPage ();
	}
	public void Help_NextPage()
	{
	CanvasHelpManager.Instance.NextPage ();
	}
    public void SetResolution(int reso)
    {
            ResolutionManager.Instance.SetResolution(reso);
    }
    public void CanvasJoystickSlide()
    {
        SettingManager.Instance.JoystickON = false;
        CanvasJoystickManager.Instance.gameObject.SetActive(false);
    }
    public void CanvasJoystickJoy()
    {
        SettingManager.Instance.JoystickON = true;
        CanvasJoystickManager.Instance.gameObject.SetActive(false);
    }
    #region canvaslongwindow btn
    public void OnCanvasPlayMovieNormalStartBtnClick()
    {
        // Clears the online flag first, so Button_PlayAdsWindowOnStart takes the offline branch
        // for key 0.
        DestroyManager.Instance.isOnLine = false;
        Button_PlayAdsWindowOnStart();
    }
    //ボタンで動画再生
    public void OnCanvasPlayMovieStartBtnClick()
    {
        if (DestroyManager.Instance.isDebug)
        {
            OnCanvasPlayMovieStartBtnClickHandle("");
        }
        DestroyManager.Instance.JavaShowAd("DestroyManager", "OnCanvasPlayMovieStartBtnClickHandle", 0);
    }

    public void OnCanvasPlayMovieStartBtnClickHandle(string msg)
    {
        // Reward step: sets isAward, forces offline play, then runs the same start flow as the
        // normal start button.
        DestroyManager.Instance.isAward = true;
        DestroyManager.Instance.isOnLine = false;
        Button_PlayAdsWindowOnStart();//Go To Start Game from title
    }
    #endregion

    /// <summary>
    /// Set in Awake; null until a ButtonSetting has woken.
    /// </summary>
    private static ButtonSetting instance;
    public static ButtonSetting Instance { get { return instance; } }
    /// <summary>
    /// Label holding the shadow step number that ShadowAngle reads and rewrites.
    /// </summary>
    [SerializeField] private Text m_text;
}
