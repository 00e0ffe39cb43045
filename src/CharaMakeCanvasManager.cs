/*
 * Switches the character-making screen between its clothing, hair, glasses, accessory and eye
 * panels by turning scroll views on and off, and keeps the buttons in those views in step with
 * CharaMakeManager. Awake collects the ButtonAdsPlay components under each item scroll. Each Show
 * method hides the other scrolls, opens the one for the current
 * CharaMakeManager.Instance.CharaNum, and refreshes the marks from the manager's per-index lock
 * queries. The isActiveCanvas methods let other code ask which panel is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaMakeCanvasManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the instance that woke most recently; other scripts reach the panels through
	/// it.
	/// </summary>
	public static CharaMakeCanvasManager Instance;

	[SerializeField]
	public GameObject scroll_ClothBoy;
	[SerializeField]
	public GameObject scroll_ClothGirl;
	[SerializeField]
	public GameObject scroll_HairBoy;
	[SerializeField]
	public GameObject scroll_HairGirl;
	[SerializeField]
	public GameObject scroll_Glass;
	[SerializeField]
	public GameObject scroll_Acce;
	[SerializeField]
	public GameObject scroll_Eye;

	public GameObject [] ClothButtons;
	public GameObject [] HairButtons;

	//アビリティ説明
	public GameObject Setumei_SpecialAttack;
	public GameObject Setumei_NoWeapons;
	public GameObject Setumei_AttackPower;
	public GameObject Setumei_JumpPower;
	public GameObject Setumei_MoveSpeed;
	public GameObject Setumei_PistolUp;

	//広告マークのある奴らリスト
	ButtonAdsPlay[] marksClothBoy;
	ButtonAdsPlay[] marksClothGirl;
	ButtonAdsPlay[] marksHairBoy;
	ButtonAdsPlay[] marksHairGirl;
	ButtonAdsPlay[] marksGlasses;
	ButtonAdsPlay[] marksAcce;


	//カメラのポジション指定しておく
	public Transform CameraPosBoy;
	public Transform CameraPosGirl;
	public Transform CameraPosBoyFace;
	public Transform CameraPosGirlFace;

	/// <summary>
	/// These arrays are filled only here, so buttons added under a scroll later are not in them.
	/// Awake runs before this object's Start, so the arrays are ready when Start refreshes the
	/// marks.
	/// </summary>
	void Awake()
	{
		Instance = this;
		//布ボタン一覧取得
		marksClothBoy = scroll_ClothBoy.GetComponentsInChildren<ButtonAdsPlay>();
		marksClothGirl = scroll_ClothGirl.GetComponentsInChildren<ButtonAdsPlay>();
		//髪ボタン一覧取得
		marksHairBoy = scroll_HairBoy.GetComponentsInChildren<ButtonAdsPlay>();
		marksHairGirl = scroll_HairGirl.GetComponentsInChildren<ButtonAdsPlay>();
		//アクセボタン一覧取得
		marksAcce = scroll_Acce.GetComponentsInChildren<ButtonAdsPlay>();
		//めがねボタン一覧取得
		marksGlasses = scroll_Glass.GetComponentsInChildren<ButtonAdsPlay>();
	}

	// Use this for initialization
	void Start () {
		// Start opens the Girl clothing panel, and the refresh below passes CharaNum 1 to match it
		// rather than reading the manager's CharaNum.
		scroll_ClothGirl.SetActive (true);
		scroll_ClothBoy.SetActive (false);
		// Called before the mark refresh, which reads the manager's lock state.
		CharaMakeManager.Instance.LoadUnLock();
		BUttonAdsMarkRefresh("Cloth", 1);
	}

	//解除したっぽいやつの広告マークを消す
	public void BUttonAdsMarkRefresh(string ButtonName, int CharaNum)
	{
		//布
		if (ButtonName == "Cloth") {
			// CharaNum 0 selects the Boy array and any other value selects the Girl array. Both
			// query the lock state by position, so button i in either list shows cloth item i.
			if(CharaNum==0){
				for (int i = 0; i < marksClothBoy.GetLength (0); i++) {
					marksClothBoy [i].SetPlayMark (CharaMakeManager.Instance.GetisLockCloth (i));
				}
			}else{
				for (int i = 0; i < marksClothGirl.GetLength (0); i++) {
					marksClothGirl [i].SetPlayMark (CharaMakeManager.Instance.GetisLockCloth (i));
				}
			}

		} else if (ButtonName == "Hair") {
			//前髪後ろ髪
			if(CharaNum==0){
				for (int i = 0; i < marksHairBoy.GetLength (0); i++) {
					marksHairBoy [i].SetPlayMark (CharaMakeManager.Instance.GetisLockHair (i));
				}
			}else{
				for (int i = 0; i < marksHairGirl.GetLength (0); i++) {
					marksHairGirl [i].SetPlayMark (CharaMakeManager.Instance.GetisLockHair (i));
				}
			}
		}else if (ButtonName == "Glasses") {
			//めがね
			for (int i = 0; i < marksGlasses.GetLength (0); i++) {
				marksGlasses [i].SetPlayMark (CharaMakeManager.Instance.GetisLockGlasses (i));
			}
		}else {
			//アクセ
			for (int i = 0; i < marksAcce.GetLength (0); i++) {
				// Reached by "Acce" and by any name not matched above; CharaNum is not used in
				// this branch or the glasses branch.
				marksAcce [i].SetPlayMark (CharaMakeManager.Instance.GetisLockAcce (i));
			}
		}
	}
	//枠切るボタン分ずらしてムラなくなるようにする
	public void ButtonRefresh(string ButtonName, int CharaNum)
	{
		// Only the Cloth and Hair scrolls are handled here: any name other than "Cloth" selects
		// hair, and CharaNum 0 picks Boy while any other value picks Girl. The components are
		// looked up again on each call instead of being cached.
		ButtonSetting[] btnSettings;
		if (ButtonName == "Cloth") {
			if(CharaNum==0){
				btnSettings = scroll_ClothBoy.GetComponentsInChildren<ButtonSetting>();
			}else{
				btnSettings = scroll_ClothGirl.GetComponentsInChildren<ButtonSetting>();
			}
		} else {
			if(CharaNum==0){
				btnSettings = scroll_HairBoy.GetComponentsInChildren<ButtonSetting>();
			}else{
				btnSettings = scroll_HairGirl.GetComponentsInChildren<ButtonSetting>();
			}
		}

		string Name = "Skip";
	
		for (int i = 0; i < btnSettings.GetLength (0); i++) {
			// Buttons whose object name contains "Skip" (a case-sensitive match) are hidden and
			// all others are shown. The activeSelf checks skip SetActive when the state already
			// matches.
			if (btnSettings [i].name.IndexOf (Name) >= 0) {
				if (btnSettings [i].gameObject.activeSelf) {
					btnSettings [i].gameObject.SetActive (false);
				}
			} else {
				if (!btnSettings [i].gameObject.activeSelf) {
					btnSettings [i].gameObject.SetActive (true);
				}
			}
		}
				
	}

	//髪表示
	public void ShowHair()
	{
		CharaMakeManager.Instance.ShowColor (true);
		scroll_ClothBoy.SetActive (false);
		scroll_ClothGirl.SetActive (false);
		// This is turned on here and then set by the CharaNum checks below; if CharaNum is neither
		// 0 nor 1, the Boy hair view stays open.
		scroll_HairBoy.SetActive (true);
		scroll_Glass.SetActive (false);
		scroll_Acce.SetActive (false);
		scroll_Eye.SetActive (false);

		CharaMakeManager.Instance.EditingMaterialSetHair (true);
		CharaMakeManager.Instance.CameraTargetToFace ();
		CharaMakeManager.Instance.ShowEyeMate (false);

		//キャラ作り中の男女チェックしてスクロールビューを出す
		if (CharaMakeManager.Instance.CharaNum == 0) {
			scroll_HairBoy.SetActive (true);
			scroll_HairGirl.SetActive (false);
		}
		if (CharaMakeManager.Instance.CharaNum == 1) {
			scroll_HairBoy.SetActive (false);
			scroll_HairGirl.SetActive (true);
		}
		// This runs after the scroll is chosen, because both refreshes act on the view for the
		// current CharaNum.
		ButtonRefresh ("Hair", CharaMakeManager.Instance.CharaNum);
		BUttonAdsMarkRefresh("Hair", CharaMakeManager.Instance.CharaNum);
		CharaMakeManager.Instance.AbilitySetumeiReset ();
	
	}
	//服
	public void ShowCloth()
	{
		CharaMakeManager.Instance.CameraTargetToBody ();
		CharaMakeManager.Instance.ShowColor (false);
		scroll_HairBoy.SetActive (false);
		scroll_HairGirl.SetActive (false);
		scroll_Glass.SetActive (false);
		scroll_Acce.SetActive (false);
		scroll_Eye.SetActive (false);
		CharaMakeManager.Instance.ShowEyeMate (false);
		//キャラ作り中の男女チェックしてスクロールビューを出す
		if (CharaMakeManager.Instance.CharaNum == 0) {
			scroll_ClothBoy.SetActive (true);
			scroll_ClothGirl.SetActive (false);
		}
		if (CharaMakeManager.Instance.CharaNum == 1) {
			scroll_ClothBoy.SetActive (false);
			scroll_ClothGirl.SetActive (true);
		}
		ButtonRefresh ("Cloth", CharaMakeManager.Instance.CharaNum);
		BUttonAdsMarkRefresh("Cloth", CharaMakeManager.Instance.CharaNum);
		CharaMakeManager.Instance.ClothColorWindowRedraw ();
	}
	//めがね
	public void ShowGlasses()
	{
		CharaMakeManager.Instance.CameraTargetToFace ();
		CharaMakeManager.Instance.ShowColor (false);
		scroll_ClothBoy.SetActive (false);
		scroll_ClothGirl.SetActive (false);
		scroll_HairBoy.SetActive (false);
		scroll_HairGirl.SetActive (false);
		scroll_Glass.SetActive (true);
		scroll_Acce.SetActive (false);
		scroll_Eye.SetActive (false);
		CharaMakeManager.Instance.ShowEyeMate (false);
	
		// Glasses use one shared scroll, so the CharaNum passed here has no effect, and no
		// ButtonRefresh is done.
		BUttonAdsMarkRefresh("Glasses", CharaMakeManager.Instance.CharaNum);

		CharaMakeManager.Instance.AbilitySetumeiReset ();
	
		CharaMakeManager.Instance.CheckGlassesMate ();
	}
	//アクセサリー
	public void ShowAcce()
	{
		CharaMakeManager.Instance.CameraTargetToFace ();
		CharaMakeManager.Instance.ShowColor (false);
		scroll_ClothBoy.SetActive (false);
		scroll_ClothGirl.SetActive (false);
		scroll_HairBoy.SetActive (false);
		scroll_HairGirl.SetActive (false);
		scroll_Glass.SetActive (false);
		scroll_Eye.SetActive (false);
		CharaMakeManager.Instance.ShowEyeMate (false);
		scroll_Acce.SetActive (true);
		BUttonAdsMarkRefresh("Acce", CharaMakeManager.Instance.CharaNum);
		CharaMakeManager.Instance.AbilitySetumeiReset ();
		CharaMakeManager.Instance.CheckAcceMate ();
	}
	//瞳の編集
	public void ShowEye()
	{
		// Unlike the other Show methods, this one runs neither mark refresh nor ButtonRefresh.
		CharaMakeManager.Instance.CameraTargetToFace();
		scroll_ClothBoy.SetActive (false);
		scroll_ClothGirl.SetActive (false);
		scroll_HairBoy.SetActive (false);
		scroll_HairGirl.SetActive (false);
		scroll_Glass.SetActive (false);
		scroll_Acce.SetActive (false);
		CharaMakeManager.Instance.EditingMaterialSetEye ();
		//瞳色用
		CharaMakeManager.Instance.ShowEyeMate(true);
		CharaMakeManager.Instance.ShowColor (false);

		CharaMakeManager.Instance.AbilitySetumeiReset ();
	}
	//それぞれのキャンバスがActiveになってるかチェック
	public bool isActiveCanvasCloth()
	{
		//どっちかがActiveならtrue
		if (scroll_ClothBoy.activeSelf || scroll_ClothGirl.activeSelf) {
			return true;
		} else {
			return false;
		}
	}
	//それぞれの髪キャンバスがActiveになってるかチェック
	public bool isActiveCanvasHair()
	{
		//どっちかがActiveならtrue
		if (scroll_HairBoy.activeSelf || scroll_HairGirl.activeSelf) {
			return true;
		} else {
			return false;
		}	
	}
	//メガネキャンバスがActiveになってるかチェック
	public bool isActiveCanvasGlasses()
	{
		//Activeならtrue
		if (scroll_Glass.activeSelf) {
			return true;
		} else {
			return false;
		}	
	}
	//アクセキャンバスがActiveになってるかチェック
	public bool isActiveCanvasAcce()
	{
		//Activeならtrue
		if (scroll_Acce.activeSelf ) {
			return true;
		} else {
			return false;
		}	
	}
}
