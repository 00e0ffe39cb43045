/*
 * Exposes the last-awakened instance through the static Instance. Three seconds after Start, it
 * activates WeaponTest only when SystemManager's current character name equals one fixed string.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

/// <summary>
/// 武器
/// </summary>

public class WeaponManager : MonoBehaviour
{
    public static WeaponManager Instance; // 他のクラスからアクセスできるようにシングルトンにする

    public ItemType Pistol, Shotgun, AssaultRifle, SniperRifle, RocketLauncher, Katana, SlingShot;
    public ItemType PistolBullet, ShotgunBullet, AssaultRifleBullet, SniperRifleBullet, RocketLauncherBullet;
    public GameObject WeaponTest;
    bool Loaded = false;

    private void Awake()
    {
        Instance = this;
    }


    void Start()
    {
        // 主人公の銃を表示
        Invoke("MakeWeaponTeest", 3f); // 3秒後に武器出す
    }

    /// <summary>
    /// Called only through Invoke by its string name, so renaming it breaks the call without a
    /// compile error.
    /// </summary>
    void MakeWeaponTeest()
    {
        if (SystemManager.Instance.m_CharacterStatus.Name == "デバッグモード")
        {
            WeaponTest.SetActive(true);
        }
    }

}
