/*
 * Saves and restores game progress in ES2 key/value storage, with one set of keys per save slot:
 * each key ends in "_Slot" plus Slot. Start copies the load flag from LoadGameManager. When it is
 * set, Load copies saved CharacterStatus data and items onto the switchable characters and onto
 * the NPCs whose IDs were saved; LoadSystem then restores settings either way. Save runs as a
 * coroutine that queues statuses in CStatusList, writes each one, stores the list of saved IDs,
 * and then saves weapons, settings and the day. Weapon ownership is kept in per-character arrays
 * where -1 means not owned, and LoadHasWeapon or WeaponReflect put those counts back into an
 * Inventory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;

/// <summary>
/// Awake publishes the scene's instance through Instance, and other code reaches it through that
/// field.
/// </summary>
public class SaveGameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so if several instances exist, the last one to wake is the one used.
	/// </summary>
	public static SaveGameManager Instance;
	public int SaveDataVer = 2;
	public int SaveDataVerNow;
	[SerializeField]
	private ItemType[] itemtypes;
	[SerializeField]
	private ItemType[] itemtypesConsumable;
	[SerializeField]
	private GameObject[] HomeWeaponsGirl;
	[SerializeField]
	private GameObject[] HomeWeaponsBoy;
	/// <summary>
	/// Six unlock flags, with the first two on by default. LoadUnlockChara replaces the whole array
	/// when its key exists, so after loading the length follows the saved data.
	/// </summary>
	public bool[] Unlock_Chara = new bool[]
	{
		true,
		true,
		false,
		false,
		false,
		false
	};
	public bool Unlock_MyCar1WhiteRepair;
	public bool Unlock_MyCar2SportsRepair;
	public float ViewDistance = 140f;
	public int Day = 1;
	public StudentManager.HowMany NumStudent;
	public int KillCnt;
	public bool SkipAI;
	public bool FriendlyFire = true;
	public bool MidnightFog = true;
	public float CameraSpeedX = 0.14f;
	public float CameraSpeedY = 0.1f;
	public bool EventNotice = true;
	public bool CarInsult = true;
	public bool WeaponColorChange = true;
	public bool ZZZVisible = true;
	public bool LoadFlag;
	/// <summary>
	/// One flag per slot, indexed by Slot, so Slot must be 0 or 1 when saving. Load replaces the
	/// whole array from the unsuffixed "Saved" key.
	/// </summary>
	public bool[] Saved = new bool[2];
	/// <summary>
	/// Every key built through SlotStr or GetKeyOption ends with this number, so changing Slot
	/// sends all later reads and writes to another save.
	/// </summary>
	public int Slot;
	/// <summary>
	/// The Has arrays hold one entry per character index, 0 to 4. An entry of -1 means the weapon
	/// is not owned; any other value is the summed item count found by CheckHasWeapon, or 1 for the
	/// katana.
	/// </summary>
	public int[] HasAssaultRifle;
	public int[] HasPistol;
	public int[] HasKatana;
	public int[] HasShotGun;
	public int[] HasSniperRifle;
	public int[] HasRocketLauncher;
	/// <summary>
	/// CheckHasWeapon sets these to true when it finds the weapon; nothing in this class sets them
	/// back to false after Awake.
	/// </summary>
	public bool[] EquipAssaultRifle;
	public bool[] EquipPistol;
	public bool[] EquipKatana;
	public bool[] EquipShotGun;
	public bool[] EquipSniperRifle;
	public bool[] EquipRocketLauncher;
	/// <summary>
	/// Statuses that Save will write. AddWaitSaveStatus fills it, and so does Load for restored
	/// NPCs, so those NPCs are saved again on the next Save.
	/// </summary>
	private List<CharacterStatus> CStatusList = new List<CharacterStatus>();
	/// <summary>
	/// Five slots match ChangeCharacter indices 0 to 4, which Save reads.
	/// </summary>
	public void Awake()
	{
		SaveGameManager.Instance = this;
		this.HasAssaultRifle = new int[5];
		this.HasPistol = new int[5];
		this.HasKatana = new int[5];
		this.HasShotGun = new int[5];
		this.HasSniperRifle = new int[5];
		this.HasRocketLauncher = new int[5];
		this.EquipAssaultRifle = new bool[5];
		this.EquipPistol = new bool[5];
		this.EquipKatana = new bool[5];
		this.EquipShotGun = new bool[5];
		this.EquipSniperRifle = new bool[5];
		this.EquipRocketLauncher = new bool[5];
		// The -1 sentinel set here is what LoadHasWeapon, WeaponReflect, CheckWeaponShop and
		// HomeWeaponSet test for with ">= 0".
		for (int i = 0; i < this.HasAssaultRifle.GetLength(0); i++)
		{
			this.HasAssaultRifle[i] = -1;
			this.HasPistol[i] = -1;
			this.HasKatana[i] = -1;
			this.HasShotGun[i] = -1;
			this.HasSniperRifle[i] = -1;
			this.HasRocketLauncher[i] = -1;
			this.EquipAssaultRifle[i] = false;
			this.EquipPistol[i] = false;
			this.EquipKatana[i] = false;
			this.EquipShotGun[i] = false;
			this.EquipSniperRifle[i] = false;
			this.EquipRocketLauncher[i] = false;
		}
	}
	/// <summary>
	/// Load runs before LoadSystem. Both build their keys from Slot, so Slot must already hold the
	/// intended slot when Start runs.
	/// </summary>
	private void Start()
	{
		if (SettingManager.Instance.JoystickSetFlag && SystemManager.Instance != null && SettingManager.Instance.JoystickON)
		{
			SystemManager.Instance.CF2_LookJoySickONOFF(true);
		}
		this.SaveDataVerNow = 1;
		// Only a true flag restores character data; LoadSystem below restores settings and unlocks
		// either way.
		this.LoadFlag = SingletonMonoBehaviour<LoadGameManager>.Instance.LoadFlag;
		if (this.LoadFlag)
		{
			this.Load();
		}
		this.LoadSystem();
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			// Invoke calls the method by its string name, so renaming MesWeaponHimawariInvoke
			// silently stops the hint.
			base.Invoke("MesWeaponHimawariInvoke", 1f);
		}
		this.SkipAI = true;
	}
	/// <summary>
	/// Shows the localized hint and adds three seconds to its display time, but only when
	/// StudentManager exists, WeaponShopCheck returns false and the player's PickupItem is enabled.
	/// </summary>
	private void MesWeaponHimawariInvoke()
	{
		if (StudentManager.Instance != null && !StudentManager.Instance.WeaponShopCheck() && SystemManager.Instance.m_Character.GetComponent<PickupItem>().enabled && SystemManager.Instance != null)
		{
			SystemManager.Instance.MessageAdd(SingletonMonoBehaviour<Localize>.Instance.FindKey("武器が必要なら【ひまわり組】に行こう！  [MENU]→[場所移動]"));
			SystemManager.Instance.MessageTimePlus(3f);
		}
	}
	/// <summary>
	/// When TimeReturn is true, Time.timeScale is set back to 1 once saving finishes.
	/// </summary>
	public void Save(bool TimeReturn = false)
	{
		base.StartCoroutine(this.SaveStart(TimeReturn));
	}
	private IEnumerator SaveStart(bool TimeReturn = false)
	{
		// The message is shown for ten seconds, and the one-frame yield lets it appear before the
		// blocking save work runs in the next frame.
		CanvasSystemMassageManager.Instance.Show(SingletonMonoBehaviour<Localize>.Instance.FindKey("セーブ中"), 10f);
		yield return null;
		this.Saved[this.Slot] = true;
		// Characters 0 and 1 are always queued; 2 to 4 only when present. AddWaitSaveStatus skips
		// IDs already queued, so repeated saves do not grow the list.
		this.AddWaitSaveStatus(SystemManager.Instance.ChangeCharacter[0].GetComponent<CharacterStatus>());
		this.AddWaitSaveStatus(SystemManager.Instance.ChangeCharacter[1].GetComponent<CharacterStatus>());
		if (SystemManager.Instance.ChangeCharacter[2] != null)
		{
			this.AddWaitSaveStatus(SystemManager.Instance.ChangeCharacter[2].GetComponent<CharacterStatus>());
		}
		if (SystemManager.Instance.ChangeCharacter[3] != null)
		{
			this.AddWaitSaveStatus(SystemManager.Instance.ChangeCharacter[3].GetComponent<CharacterStatus>());
		}
		if (SystemManager.Instance.ChangeCharacter[4] != null)
		{
			this.AddWaitSaveStatus(SystemManager.Instance.ChangeCharacter[4].GetComponent<CharacterStatus>());
		}
		// Holds the saved IDs in the same order as CStatusList. Load reads this array back to
		// decide which NPC records to restore.
		int[] array = new int[this.CStatusList.Count];
		string text = "SavedStatus Log ";
		if (this.CStatusList != null && this.CStatusList.Count > 0)
		{
			for (int i = 0; i < this.CStatusList.Count; i++)
			{
				this.SaveStatus(this.CStatusList[i]);
				array[i] = this.CStatusList[i].ID;
				text = text + array[i] + "  ";
			}
		}
		Debug.Log(text);
		// This key has no slot suffix, so all slots share one "Saved" array.
		ES2.Save<bool>(this.Saved, "Saved");
		ES2.Save<int>(array, "SavedStatus" + this.SlotStr());
		MoneyActiveManager.Instance.Save();
		PickupItemActiveManager.Instance.Save();
		TrophyManager.Instance.Save();
		// Weapons are saved only for the active character m_Character, under the player number
		// GetPlayerNum returns for it.
		this.SaveHasWeapon(SystemManager.Instance.m_Character.GetComponent<Inventory>(), SystemManager.Instance.GetPlayerNum(SystemManager.Instance.m_Character));
		CanvasSystemMassageManager.Instance.Show(SingletonMonoBehaviour<Localize>.Instance.FindKey("セーブ完了"), 1f);
		this.SaveSystem();
		this.SaveGameStatus();
		if (TimeReturn)
		{
			Time.timeScale = 1f;
		}
		yield break;
	}
	/// <summary>
	/// Works in two passes. First each non-null ChangeCharacter gets its saved record; then every
	/// ID in the slot's SavedStatus list is mapped to a scene character and restored.
	/// </summary>
	public void Load()
	{
		Debug.Log("セーブデータロード");
		string key = "Saved";
		if (ES2.Exists(key))
		{
			this.Saved = ES2.LoadArray<bool>(key);
		}
		for (int i = 0; i < SystemManager.Instance.ChangeCharacter.GetLength(0); i++)
		{
			if (!(SystemManager.Instance.ChangeCharacter[i] == null))
			{
				CharacterStatus component = SystemManager.Instance.ChangeCharacter[i].GetComponent<CharacterStatus>();
				// LoadStatus returns a separate deserialized CharacterStatus. Its values are
				// copied in with DeepCopy, and its GameObject is destroyed afterwards.
				CharacterStatus characterStatus = this.LoadStatus(component.ID);
				if (characterStatus != null)
				{
					component.DeepCopy(characterStatus, false, true);
				}
				// If no items key exists, LoadStatusItems returns an empty list rather than null,
				// so the character's items are replaced with an empty list.
				List<ItemSub> list = this.LoadStatusItems(component.ID);
				if (list != null)
				{
					component.items = list;
				}
				// Only a SieldMax above 100 is pushed into Health and CharacterHealth; at 100 or
				// below those components keep their own values.
				if (component.SieldMax > 100)
				{
					component.GetComponent<Health>().SetShieldAmount((float)component.SieldMax);
					component.GetComponent<CharacterHealth>().SetMaxShield((float)component.SieldMax);
				}
				if (characterStatus != null)
				{
					UnityEngine.Object.Destroy(characterStatus.gameObject);
				}
			}
		}
		int[] array = null;
		key = "SavedStatus" + this.SlotStr();
		if (ES2.Exists(key))
		{
			array = ES2.LoadArray<int>(key);
		}
		// IDs of characters 0 and 1 were restored in the first pass, so the second pass skips
		// them.
		int[] array2 = new int[]
		{
			SystemManager.Instance.ChangeCharacter[0].GetComponent<CharacterStatus>().ID,
			SystemManager.Instance.ChangeCharacter[1].GetComponent<CharacterStatus>().ID
		};
		bool flag = false;
		if (array != null)
		{
			for (int j = 0; j < array.GetLength(0); j++)
			{
				Debug.Log(string.Concat(new object[]
				{
					"0 SavedStatus[",
					j,
					"]=",
					array[j]
				}));
				CharacterStatus characterStatus2 = null;
				// IDs below 100 are students. GetClassroomFromID picks the roster, each roster
				// holds 16 students, and the index subtracts 1 plus the roster's offset. Example:
				// ID 20 in classroom 12 gives index 20 - 1 - 16 = 3.
				if (array[j] < 100)
				{
					for (int k = 0; k < array2.GetLength(0); k++)
					{
						if (array[j] == array2[k])
						{
							// The flag is cleared in the else branch before continue, so a match
							// skips only this entry.
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						int classroomFromID = StudentManager.Instance.GetClassroomFromID(array[j]);
						if (classroomFromID == 11)
						{
							characterStatus2 = StudentManager.Instance.Students1_1[array[j] - 1].GetComponent<CharacterStatus>();
						}
						if (classroomFromID == 12)
						{
							characterStatus2 = StudentManager.Instance.Students1_2[array[j] - 1 - 16].GetComponent<CharacterStatus>();
						}
						if (classroomFromID == 21)
						{
							characterStatus2 = StudentManager.Instance.Students2_1[array[j] - 1 - 32].GetComponent<CharacterStatus>();
						}
						if (classroomFromID == 22)
						{
							characterStatus2 = StudentManager.Instance.Students2_2[array[j] - 1 - 48].GetComponent<CharacterStatus>();
						}
						if (classroomFromID == 31)
						{
							characterStatus2 = StudentManager.Instance.Students3_1[array[j] - 1 - 64].GetComponent<CharacterStatus>();
						}
						if (classroomFromID == 32)
						{
							characterStatus2 = StudentManager.Instance.Students3_2[array[j] - 1 - 80].GetComponent<CharacterStatus>();
						}
					}
					else
					{
						flag = false;
						continue;
					}
				}
				else if (array[j] == 100)
				{
					// IDs of 100 and above map one-to-one to fixed characters. An ID not listed
					// leaves characterStatus2 null and only logs a message.
					characterStatus2 = SystemManager.Instance.ChangeCharacter[2].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 101)
				{
					characterStatus2 = StudentManager.Instance.MobOthers[3].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 105)
				{
					characterStatus2 = StudentManager.Instance.MobOthers[4].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 111)
				{
					characterStatus2 = StudentManager.Instance.Teacher_Kyoto.GetComponent<CharacterStatus>();
				}
				else if (array[j] == 112)
				{
					characterStatus2 = StudentManager.Instance.Teacher_Kokugo.GetComponent<CharacterStatus>();
				}
				else if (array[j] == 113)
				{
					characterStatus2 = StudentManager.Instance.Teacher_Eigo.GetComponent<CharacterStatus>();
					// Sex is set on the live component before the saved record is copied over it
					// at DeepCopy below.
					characterStatus2.Sex = 1;
				}
				else if (array[j] == 114)
				{
					characterStatus2 = StudentManager.Instance.Teacher_Sugaku.GetComponent<CharacterStatus>();
					characterStatus2.Sex = 1;
				}
				else if (array[j] == 115)
				{
					characterStatus2 = StudentManager.Instance.Teacher_Rika.GetComponent<CharacterStatus>();
				}
				else if (array[j] == 116)
				{
					characterStatus2 = StudentManager.Instance.Teacher_Kateika.GetComponent<CharacterStatus>();
				}
				else if (array[j] == 118)
				{
					characterStatus2 = StudentManager.Instance.Teacher_PC.GetComponent<CharacterStatus>();
				}
				else if (array[j] == 119)
				{
					characterStatus2 = StudentManager.Instance.Teacher_Ongaku.GetComponent<CharacterStatus>();
					characterStatus2.Sex = 1;
				}
				else if (array[j] == 120)
				{
					characterStatus2 = StudentManager.Instance.Teacher_TaiikuMan1.GetComponent<CharacterStatus>();
				}
				else if (array[j] == 122)
				{
					characterStatus2 = StudentManager.Instance.Teacher_TaiikuWoMan1.GetComponent<CharacterStatus>();
				}
				else if (array[j] == 124)
				{
					characterStatus2 = StudentManager.Instance.Teacher_Kokugo2.GetComponent<CharacterStatus>();
				}
				else if (array[j] == 127)
				{
					characterStatus2 = StudentManager.Instance.MobOthers[6].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 128)
				{
					characterStatus2 = StudentManager.Instance.Clerks[12].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 130)
				{
					characterStatus2 = StudentManager.Instance.MobOthers[0].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 131)
				{
					characterStatus2 = StudentManager.Instance.MobOthers[1].GetComponent<CharacterStatus>();
					characterStatus2.Sex = 1;
				}
				else if (array[j] == 134)
				{
					characterStatus2 = StudentManager.Instance.Clerks[11].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 135)
				{
					characterStatus2 = StudentManager.Instance.Polices[0].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 136)
				{
					characterStatus2 = StudentManager.Instance.Polices[1].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 138)
				{
					characterStatus2 = StudentManager.Instance.Clerks[3].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 140)
				{
					characterStatus2 = StudentManager.Instance.MobOthers[5].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 141)
				{
					characterStatus2 = StudentManager.Instance.Clerks[7].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 142)
				{
					characterStatus2 = StudentManager.Instance.Clerks[9].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 143)
				{
					characterStatus2 = StudentManager.Instance.Clerks[6].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 144)
				{
					// ID 144, like 100 above, refers to a ChangeCharacter slot that the first pass
					// already restored; here it is also added to CStatusList.
					characterStatus2 = SystemManager.Instance.ChangeCharacter[4].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 145)
				{
					characterStatus2 = StudentManager.Instance.Clerks[2].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 146)
				{
					characterStatus2 = StudentManager.Instance.Clerks[0].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 147)
				{
					characterStatus2 = StudentManager.Instance.Clerks[1].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 148)
				{
					characterStatus2 = StudentManager.Instance.Clerks[5].GetComponent<CharacterStatus>();
				}
				else if (array[j] == 149)
				{
					characterStatus2 = StudentManager.Instance.Clerks[8].GetComponent<CharacterStatus>();
				}
				if (characterStatus2 != null)
				{
					Debug.Log(string.Concat(new object[]
					{
						"SavedStatus[",
						j,
						"]=",
						array[j],
						characterStatus2.Name
					}));
					CharacterStatus characterStatus3 = this.LoadStatus(characterStatus2.ID);
					if (characterStatus3 != null)
					{
						characterStatus2.DeepCopy(characterStatus3, false, true);
					}
					List<ItemSub> list2 = this.LoadStatusItems(characterStatus2.ID);
					if (list2 != null)
					{
						characterStatus2.items = list2;
					}
					// Adding it here means the next Save writes this NPC again, even though it is
					// not one of the ChangeCharacter entries.
					this.CStatusList.Add(characterStatus2);
					if (characterStatus3 != null)
					{
						UnityEngine.Object.Destroy(characterStatus3.gameObject);
					}
				}
				else
				{
					Debug.Log("SaveGameManager Load Status該当がありません");
				}
			}
		}
		// Trophies and the day are restored only after all characters.
		TrophyManager.Instance.Load();
		this.LoadGameStatus();
	}
	/// <summary>
	/// Example: Slot 1 gives "_Slot1".
	/// </summary>
	public string SlotStr()
	{
		return "_Slot" + this.Slot;
	}
	/// <summary>
	/// Example: Cnum 2 with Slot 0 gives "_Chara2_Slot0".
	/// </summary>
	private string GetKeyOption(int Cnum)
	{
		return "_Chara" + Cnum + this.SlotStr();
	}
	/// <summary>
	/// CheckHasWeapon refreshes the arrays from the inventory first. A weapon no longer found keeps
	/// its previous array value, which is then written.
	/// </summary>
	public void SaveHasWeapon(Inventory inv, int CharaNum)
	{
		string keyOption = this.GetKeyOption(CharaNum);
		this.CheckHasWeapon(inv, CharaNum);
		ES2.Save<int>(this.HasAssaultRifle[CharaNum], "HasAssaultRifle" + keyOption);
		ES2.Save<int>(this.HasPistol[CharaNum], "HasPistol" + keyOption);
		ES2.Save<int>(this.HasKatana[CharaNum], "HasKatana" + keyOption);
		ES2.Save<int>(this.HasShotGun[CharaNum], "HasShotGun" + keyOption);
		ES2.Save<int>(this.HasSniperRifle[CharaNum], "HasSniperRifle" + keyOption);
		ES2.Save<int>(this.HasRocketLauncher[CharaNum], "HasRocketLauncher" + keyOption);
		Debug.Log(string.Concat(new object[]
		{
			"HasAssaultRifle[",
			CharaNum,
			"]",
			this.HasAssaultRifle[CharaNum],
			" SaveName=HasAssaultRifle",
			keyOption
		}));
	}
	/// <summary>
	/// Matches weapons by substring of the ItemType name, and stores the sum of the item counts
	/// returned with false and with true. Example: 5 and 25 give 30. An item whose name contains
	/// several of the substrings updates each matching array.
	/// </summary>
	public void CheckHasWeapon(Inventory inv, int CharaNum)
	{
		List<ItemType> list = new List<ItemType>();
		inv.GetAvailableItems(ref list);
		for (int i = 0; i < list.Count; i++)
		{
			if (inv.GetItemCount(list[i]) >= 0)
			{
				if (list[i].name.IndexOf("AssaultRifle") >= 0)
				{
					this.EquipAssaultRifle[CharaNum] = true;
					this.HasAssaultRifle[CharaNum] = inv.GetItemCount(list[i], false) + inv.GetItemCount(list[i], true);
				}
				if (list[i].name.IndexOf("Pistol") >= 0)
				{
					this.EquipPistol[CharaNum] = true;
					this.HasPistol[CharaNum] = inv.GetItemCount(list[i], false) + inv.GetItemCount(list[i], true);
				}
				if (list[i].name.IndexOf("Katana") >= 0)
				{
					this.EquipKatana[CharaNum] = true;
					this.HasKatana[CharaNum] = 1;
				}
				if (list[i].name.IndexOf("Shotgun") >= 0)
				{
					this.EquipShotGun[CharaNum] = true;
					this.HasShotGun[CharaNum] = inv.GetItemCount(list[i], false) + inv.GetItemCount(list[i], true);
				}
				if (list[i].name.IndexOf("SniperRifle") >= 0)
				{
					this.EquipSniperRifle[CharaNum] = true;
					this.HasSniperRifle[CharaNum] = inv.GetItemCount(list[i], false) + inv.GetItemCount(list[i], true);
				}
				if (list[i].name.IndexOf("RocketLauncher") >= 0)
				{
					this.EquipRocketLauncher[CharaNum] = true;
					this.HasRocketLauncher[CharaNum] = inv.GetItemCount(list[i], false) + inv.GetItemCount(list[i], true);
				}
			}
		}
	}
	/// <summary>
	/// Returns true as soon as any of the five characters owns a gun; the katana is not counted.
	/// </summary>
	public bool CheckWeaponShop()
	{
		for (int i = 0; i < this.HasAssaultRifle.GetLength(0); i++)
		{
			if (this.HasAssaultRifle[i] >= 0 || this.HasPistol[i] >= 0 || this.HasShotGun[i] >= 0 || this.HasSniperRifle[i] >= 0 || this.HasRocketLauncher[i] >= 0)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// A missing key leaves the current value, which is -1 from Awake unless something set it
	/// since.
	/// </summary>
	public void LoadHasWeapon(int CharaNum)
	{
		string keyOption = this.GetKeyOption(CharaNum);
		string key = "HasAssaultRifle" + keyOption;
		if (ES2.Exists(key))
		{
			this.HasAssaultRifle[CharaNum] = ES2.Load<int>(key);
		}
		key = "HasPistol" + keyOption;
		if (ES2.Exists(key))
		{
			this.HasPistol[CharaNum] = ES2.Load<int>(key);
		}
		key = "HasKatana" + keyOption;
		if (ES2.Exists(key))
		{
			this.HasKatana[CharaNum] = ES2.Load<int>(key);
		}
		key = "HasShotGun" + keyOption;
		if (ES2.Exists(key))
		{
			this.HasShotGun[CharaNum] = ES2.Load<int>(key);
		}
		key = "HasSniperRifle" + keyOption;
		if (ES2.Exists(key))
		{
			this.HasSniperRifle[CharaNum] = ES2.Load<int>(key);
		}
		key = "HasRocketLauncher" + keyOption;
		if (ES2.Exists(key))
		{
			this.HasRocketLauncher[CharaNum] = ES2.Load<int>(key);
		}
		Inventory component = SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<Inventory>();
		// Each owned gun is given with the same number for the weapon and its bullets. Example:
		// HasPistol 30 gives Pistol 30 and PistolBullet 30. CheckHasWeapon then re-reads the
		// inventory to set the Equip flags and the counts.
		int num = this.HasPistol[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.Pistol.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.PistolBullet.ID, num, false, true);
		}
		num = this.HasAssaultRifle[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.AssaultRifle.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.AssaultRifleBullet.ID, num, false, true);
		}
		num = this.HasShotGun[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.Shotgun.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.ShotgunBullet.ID, num, false, true);
		}
		num = this.HasSniperRifle[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.SniperRifle.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.SniperRifleBullet.ID, num, false, true);
		}
		num = this.HasRocketLauncher[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.RocketLauncher.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.RocketLauncherBullet.ID, num, false, true);
		}
		num = this.HasKatana[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.Katana.ID, num, false, true);
		}
		this.CheckHasWeapon(component, CharaNum);
		SystemSettingManager.Instance.SetWeaponColorMaterial(this.WeaponColorChange);
	}
	/// <summary>
	/// Schedules WeaponReflectInvoke one second later.
	/// </summary>
	public void WeaponReflectAfter(float f)
	{
		base.Invoke("WeaponReflectInvoke", 1f);
	}
	private void WeaponReflectInvoke()
	{
		// Reads m_CharaNum when the invoke fires, not when WeaponReflectAfter was called.
		this.WeaponReflect(SystemManager.Instance.m_CharaNum);
	}
	/// <summary>
	/// Repeats the grant sequence of LoadHasWeapon from the current arrays without reading storage,
	/// and only touches SystemSettingManager when it exists.
	/// </summary>
	public void WeaponReflect(int CharaNum)
	{
		Inventory component = SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<Inventory>();
		Debug.Log(string.Concat(new object[]
		{
			"WeaponReflect HasRocketLauncher[",
			CharaNum,
			"]",
			this.HasRocketLauncher[CharaNum],
			" name=",
			SystemManager.Instance.ChangeCharacter[CharaNum].name
		}));
		int num = this.HasPistol[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.Pistol.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.PistolBullet.ID, num, false, true);
		}
		num = this.HasAssaultRifle[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.AssaultRifle.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.AssaultRifleBullet.ID, num, false, true);
		}
		num = this.HasShotGun[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.Shotgun.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.ShotgunBullet.ID, num, false, true);
		}
		num = this.HasSniperRifle[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.SniperRifle.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.SniperRifleBullet.ID, num, false, true);
		}
		num = this.HasRocketLauncher[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.RocketLauncher.ID, num, false, true);
			component.PickupItem(WeaponManager.Instance.RocketLauncherBullet.ID, num, false, true);
		}
		num = this.HasKatana[CharaNum];
		if (num >= 0)
		{
			component.PickupItem(WeaponManager.Instance.Katana.ID, num, false, true);
		}
		this.CheckHasWeapon(component, CharaNum);
		if (SystemSettingManager.Instance != null)
		{
			SystemSettingManager.Instance.SetWeaponColorMaterial(this.WeaponColorChange);
		}
	}
	/// <summary>
	/// For each pickup, the name of its first ItemList entry selects the weapon. An owned weapon
	/// sets the pickup amount and an unowned one deactivates the object; the katana is only ever
	/// hidden. Every object needs an ItemPickup with at least one ItemList entry.
	/// </summary>
	private void HomeWeaponSet(GameObject[] obj, int CharaNum)
	{
		for (int i = 0; i < obj.GetLength(0); i++)
		{
			ItemPickup component = obj[i].GetComponent<ItemPickup>();
			if (component.ItemList[0].ItemType.name.IndexOf("AssaultRifle") >= 0)
			{
				Debug.Log(string.Concat(new object[]
				{
					"HasAssaultRifle[",
					CharaNum,
					"]=",
					this.HasAssaultRifle[CharaNum]
				}));
				if (this.HasAssaultRifle[CharaNum] >= 0)
				{
					component.SetAmount(this.HasAssaultRifle[CharaNum]);
				}
				else
				{
					obj[i].SetActive(false);
					Debug.Log("HasAssaultRifle false " + CharaNum);
				}
			}
			if (component.ItemList[0].ItemType.name.IndexOf("Pistol") >= 0)
			{
				Debug.Log(string.Concat(new object[]
				{
					"HasPistol[",
					CharaNum,
					"]=",
					this.HasPistol[CharaNum]
				}));
				if (this.HasPistol[CharaNum] >= 0)
				{
					component.SetAmount(this.HasPistol[CharaNum]);
				}
				else
				{
					obj[i].SetActive(false);
				}
			}
			if (component.ItemList[0].ItemType.name.IndexOf("Shotgun") >= 0)
			{
				if (this.HasShotGun[CharaNum] >= 0)
				{
					component.SetAmount(this.HasShotGun[CharaNum]);
				}
				else
				{
					obj[i].SetActive(false);
				}
			}
			if (component.ItemList[0].ItemType.name.IndexOf("SniperRifle") >= 0)
			{
				if (this.HasSniperRifle[CharaNum] >= 0)
				{
					component.SetAmount(this.HasSniperRifle[CharaNum]);
				}
				else
				{
					obj[i].SetActive(false);
				}
			}
			if (component.ItemList[0].ItemType.name.IndexOf("RocketLauncher") >= 0)
			{
				if (this.HasRocketLauncher[CharaNum] >= 0)
				{
					component.SetAmount(this.HasRocketLauncher[CharaNum]);
				}
				else
				{
					obj[i].SetActive(false);
				}
			}
			if (component.ItemList[0].ItemType.name.IndexOf("Katana") >= 0 && this.HasKatana[CharaNum] < 0)
			{
				obj[i].SetActive(false);
			}
		}
	}
	/// <summary>
	/// An ID of -1 is ignored. A queued entry with the same ID is kept, unless Unity's null check
	/// reports it or its GameObject as destroyed while the new one is alive; then it is removed and
	/// the new one added.
	/// </summary>
	public void AddWaitSaveStatus(CharacterStatus cst)
	{
		if (cst.ID == -1)
		{
			return;
		}
		for (int i = 0; i < this.CStatusList.Count; i++)
		{
			if (this.CStatusList[i].ID == cst.ID)
			{
				if (this.CStatusList[i] == null || (this.CStatusList[i].gameObject == null && cst.gameObject != null))
				{
					this.CStatusList.RemoveAt(i);
					break;
				}
				return;
			}
		}
		this.CStatusList.Add(cst);
	}
	/// <summary>
	/// Keys combine ID and slot; example: ID 20 in Slot 0 gives "CharacterStatus20_Slot0". An ID of
	/// -1 is refused because every such status would share one key.
	/// </summary>
	public void SaveStatus(CharacterStatus cstatus)
	{
		if (cstatus.ID == -1)
		{
			Debug.LogError("ID=-1 キーの判別ができなくなるからセーブしません");
			return;
		}
		ES2.Save<CharacterStatus>(cstatus, "CharacterStatus" + cstatus.ID + this.SlotStr());
		ES2.Save<ItemSub>(cstatus.items, "CharacterStatus_items" + cstatus.ID + this.SlotStr());
		Debug.Log(string.Concat(new object[]
		{
			"EasySave2 Save CharacterStatus_items",
			cstatus.ID,
			this.SlotStr(),
			" Arm ",
			cstatus.ArmStrength,
			" ",
			cstatus.Name,
			" gobj=",
			cstatus.gameObject.name
		}));
	}
	/// <summary>
	/// Returns null for ID -1 or when the slot has no record for this ID.
	/// </summary>
	public CharacterStatus LoadStatus(int cID)
	{
		if (cID == -1)
		{
			Debug.LogError("ID=-1 はセーブしてません");
			return null;
		}
		string text = "CharacterStatus" + cID + this.SlotStr();
		Debug.Log("EasySave2 Load " + text);
		if (ES2.Exists(text))
		{
			return ES2.Load<CharacterStatus>(text);
		}
		return null;
	}
	/// <summary>
	/// Each loaded item whose Name matches a template in ItemManager.itemsubs is replaced by a
	/// fresh Instantiate copy of that template, so a matched item keeps only its Name from the
	/// save. An unmatched item stays as loaded, and when several templates share a name, the last
	/// one wins.
	/// </summary>
	public List<ItemSub> LoadStatusItems(int cID)
	{
		if (cID == -1)
		{
			Debug.LogError("ID=-1 はセーブしてません");
			return null;
		}
		string text = "CharacterStatus_items" + cID + this.SlotStr();
		Debug.Log("EasySave2 Load " + text);
		List<ItemSub> list = new List<ItemSub>();
		if (ES2.Exists(text))
		{
			list = ES2.LoadList<ItemSub>(text);
		}
		for (int i = 0; i < list.Count; i++)
		{
			for (int j = 0; j < ItemManager.Instance.itemsubs.GetLength(0); j++)
			{
				if (list[i].Name == ItemManager.Instance.itemsubs[j].Name)
				{
					list[i] = UnityEngine.Object.Instantiate<ItemSub>(ItemManager.Instance.itemsubs[j]);
				}
			}
		}
		return list;
	}
	/// <summary>
	/// Settings are written only when SystemManager exists, while the unlock flags are written
	/// regardless.
	/// </summary>
	public void SaveSystem()
	{
		if (SystemManager.Instance != null)
		{
			ES2.Save<float>(SystemManager.DisplayDistance, "DisplayDistance" + this.SlotStr());
			ES2.Save<StudentManager.HowMany>(StudentManager.Instance.NumberOfStudents, "NumberOfStudents" + this.SlotStr());
			ES2.Save<bool>(SystemManager.Instance.CF2_LookJoyStickON, "CF2_LookJoyStickON" + this.SlotStr());
			Debug.Log("Save CF2_LookJoyStickON" + SystemManager.Instance.CF2_LookJoyStickON.ToString());
			ES2.Save<float>(SaveGameManager.Instance.CameraSpeedX, "CameraSpeedX" + this.SlotStr());
			ES2.Save<float>(SaveGameManager.Instance.CameraSpeedY, "CameraSpeedY" + this.SlotStr());
			ES2.Save<bool>(this.FriendlyFire, "FriendlyFire" + this.SlotStr());
			ES2.Save<bool>(this.MidnightFog, "MidnightFog" + this.SlotStr());
			ES2.Save<bool>(this.EventNotice, "EventNotice" + this.SlotStr());
			ES2.Save<bool>(this.WeaponColorChange, "WeaponColorChange" + this.SlotStr());
			ES2.Save<bool>(this.ZZZVisible, "ZZZVisible" + this.SlotStr());
			ES2.Save<bool>(this.CarInsult, "CarInsult" + this.SlotStr());
		}
		this.SaveUnlockChara();
	}
	/// <summary>
	/// True for one listed device model string, or when SystemInfo.systemMemorySize, in megabytes,
	/// is 2048 or less.
	/// </summary>
	public bool isLowSpec()
	{
		string deviceModel = SystemInfo.deviceModel;
		Debug.Log(string.Concat(new object[]
		{
			"deviceModel=",
			deviceModel,
			" TotalMemory=",
			SystemInfo.systemMemorySize
		}));
		return deviceModel == "SHARP SH-01H" || SystemInfo.systemMemorySize <= 2048;
	}
	/// <summary>
	/// Low-spec defaults are applied first and any saved values then override them. Example: a 2048
	/// MB device with a saved DisplayDistance of 140 ends at 140, not 100.
	/// </summary>
	public void LoadSystem()
	{
		if (SystemManager.Instance != null)
		{
			if (this.isLowSpec())
			{
				SystemManager.DisplayDistance = 100f;
				StudentManager.Instance.NumberOfStudents = StudentManager.HowMany.VeryLittle;
			}
			string key = "DisplayDistance" + this.SlotStr();
			if (ES2.Exists(key))
			{
				SystemManager.DisplayDistance = ES2.Load<float>(key);
			}
			key = "NumberOfStudents" + this.SlotStr();
			if (ES2.Exists(key))
			{
				StudentManager.Instance.NumberOfStudents = ES2.Load<StudentManager.HowMany>(key);
			}
			// The far clip is set from DisplayDistance whether or not a saved value existed.
			SystemSettingManager.Instance.SetFarClip(SystemManager.DisplayDistance);
			key = "CF2_LookJoyStickON" + this.SlotStr();
			if (ES2.Exists(key))
			{
				SystemManager.Instance.CF2_LookJoyStickON = ES2.Load<bool>(key);
			}
			SystemManager.Instance.CF2_LookJoySickONOFF(SystemManager.Instance.CF2_LookJoyStickON);
			SystemSettingManager.Instance.SetLookJoyStick(SystemManager.Instance.CF2_LookJoyStickON);
			key = "CameraSpeedX" + this.SlotStr();
			if (ES2.Exists(key))
			{
				this.CameraSpeedX = ES2.Load<float>(key);
			}
			key = "CameraSpeedY" + this.SlotStr();
			if (ES2.Exists(key))
			{
				this.CameraSpeedY = ES2.Load<float>(key);
				// Camera speeds are applied only when the Y key exists; a saved X without a Y is
				// stored in the field but not applied.
				SystemManager.Instance.CameraSpeedSet(this.CameraSpeedX, this.CameraSpeedY);
				SystemSettingManager.Instance.SetCameraSpeedText(this.CameraSpeedX, this.CameraSpeedY);
			}
			key = "FriendlyFire" + this.SlotStr();
			if (ES2.Exists(key))
			{
				this.FriendlyFire = ES2.Load<bool>(key);
			}
			SystemSettingManager.Instance.SetFriendlyFire(this.FriendlyFire);
			key = "MidnightFog" + this.SlotStr();
			if (ES2.Exists(key))
			{
				this.MidnightFog = ES2.Load<bool>(key);
			}
			key = "EventNotice" + this.SlotStr();
			if (ES2.Exists(key))
			{
				this.EventNotice = ES2.Load<bool>(key);
			}
			SystemSettingManager.Instance.SetEventNotice(this.EventNotice);
			key = "WeaponColorChange" + this.SlotStr();
			if (ES2.Exists(key))
			{
				this.WeaponColorChange = ES2.Load<bool>(key);
				Debug.Log("Load WeaponColorChange=" + this.WeaponColorChange.ToString());
			}
			// On any platform other than iPhone, the flag is forced to true whatever was loaded.
			if (Application.platform != RuntimePlatform.IPhonePlayer)
			{
				this.WeaponColorChange = true;
			}
			SystemSettingManager.Instance.SetWeaponColoToggle(this.WeaponColorChange);
			key = "CarInsult" + this.SlotStr();
			if (ES2.Exists(key))
			{
				this.CarInsult = ES2.Load<bool>(key);
			}
			CanvasGameSettingManager.Instance.SetCarInsult(this.CarInsult);
		}
		this.LoadUnlockChara();
	}
	/// <summary>
	/// Only the day is stored, and only when SystemManager exists.
	/// </summary>
	public void SaveGameStatus()
	{
		if (SystemManager.Instance != null)
		{
			ES2.Save<int>(SystemManager.Instance.day, "day" + this.SlotStr());
		}
	}
	public void LoadGameStatus()
	{
		if (SystemManager.Instance != null)
		{
			string key = "day" + this.SlotStr();
			if (ES2.Exists(key))
			{
				SystemManager.Instance.day = ES2.Load<int>(key);
			}
		}
	}
	/// <summary>
	/// The whole array is saved under one slot key and read back by LoadUnlockChara.
	/// </summary>
	public void SaveUnlockChara()
	{
		ES2.Save<bool>(this.Unlock_Chara, "Unlock_Chara" + this.SlotStr());
	}
	public void LoadUnlockChara()
	{
		string key = "Unlock_Chara" + this.SlotStr();
		if (ES2.Exists(key))
		{
			this.Unlock_Chara = ES2.LoadArray<bool>(key);
		}
	}
}
