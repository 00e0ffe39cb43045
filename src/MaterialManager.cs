/*
 * Swaps the renderer materials of weapon objects between one shared pink material and per-type
 * materials. Player weapons are gathered fresh on each call from the shootable weapon components
 * under the character's hand transform, while the two serialized lists hold pickup and spawned
 * weapon objects assigned in the Inspector. SetWeaponPink paints all three groups pink, and
 * ResetWeaponColor chooses a material for each object by substrings of its name. Instance is only
 * set in Awake, so callers depend on Awake having run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
    public static MaterialManager Instance;

    /// <summary>
    /// Refilled by GetPlayerWeapons on every call and never serialized, so it only holds the result
    /// of the last scan.
    /// </summary>
    List<GameObject> Weapons = new List<GameObject>();
    [SerializeField]
    List<GameObject> PickupWeapons = new List<GameObject>();
    [SerializeField]
    List<GameObject> SpawnedWeapons = new List<GameObject>();

    public Material WeaponRocketLauncher;
    public Material WeaponPistol;
    public Material WeaponAssaultRifle;
    public Material WeaponSniperRifle;
    public Material WeaponShotGun;
    public Material WeaponPink;


    private void Awake()
    {
        Instance = this;
    }


    /// <summary>
    /// Returns true when at least one weapon was found and false when the hand holds none, in which
    /// case Weapons is left empty.
    /// </summary>
    bool GetPlayerWeapons()
    {
        Weapons.Clear();
        // Passing true also collects weapons on inactive child objects, so weapons that are not
        // currently shown are recoloured too.
        var wpns = SystemManager.Instance.m_Character.GetComponent<CharacterStatus>().HandRtrm.GetComponentsInChildren<Opsive.ThirdPersonController.ShootableWeapon>(true);
        bool endFlag = false;
        for (int i=0; i < wpns.GetLength(0); i++)
        {
            Weapons.Add(wpns[i].gameObject);
            endFlag = true;
        }
        return endFlag;
    }


    public void SetWeaponPink()
    {
        Debug.Log("SetWeaponPink() 武器マテリアルピンク" + SystemManager.Instance.m_Character.name);
        // The result is only logged; with no weapons found, the first loop simply runs zero times.
        var result = GetPlayerWeapons();
        Debug.Log("SetWeaponPink() 武器=" + result);
        for (int i=0; i < Weapons.Count; i++)
        {
            // Each listed object must carry its own Renderer. GetComponent returns null when the
            // renderer sits only on a child, and this assignment then throws.
            Weapons[i].GetComponent<Renderer>().material = WeaponPink;
            Debug.Log("SetWeaponPink() Weapons[" + i + "].GetComponent<Renderer>()=" + Weapons[i].name + "  Render" + Weapons[i].GetComponent<Renderer>());
        }
        for (int i = 0; i < PickupWeapons.Count; i++)
        {
            PickupWeapons[i].GetComponent<Renderer>().material = WeaponPink;
        }
        for (int i = 0; i < SpawnedWeapons.Count; i++)
        {
            SpawnedWeapons[i].GetComponent<Renderer>().material = WeaponPink;
        }
    }


    public void ResetWeaponColor()
    {
        Debug.Log("ResetWeaponColor() 武器マテリアルリセット");
        GetPlayerWeapons();
        for (int i = 0; i < Weapons.Count; i++)
        {
            // The checks are not exclusive, so a name matching several substrings ends with the
            // last match, e.g. "RocketShot" gets WeaponShotGun. A name matching none keeps its
            // current material, so a pink weapon stays pink. IndexOf is case-sensitive, so
            // "pistol" does not match.
            if (Weapons[i].name.IndexOf("Rocket")>=0)
            {
                Weapons[i].GetComponent<Renderer>().material = WeaponRocketLauncher;
            }
            if (Weapons[i].name.IndexOf("Pistol") >= 0)
            {
                Weapons[i].GetComponent<Renderer>().material = WeaponPistol;
            }
            if (Weapons[i].name.IndexOf("Assault") >= 0)
            {
                Weapons[i].GetComponent<Renderer>().material = WeaponAssaultRifle;
            }
            if (Weapons[i].name.IndexOf("Sniper") >= 0)
            {
                Weapons[i].GetComponent<Renderer>().material = WeaponSniperRifle;
            }
            if (Weapons[i].name.IndexOf("Shot") >= 0)
            {
                Weapons[i].GetComponent<Renderer>().material = WeaponShotGun;
            }
        }
        // Pickup weapons use the same name-to-material mapping and keep the same last-match-wins
        // order.
        for (int i = 0; i < PickupWeapons.Count; i++)
        {
            if (PickupWeapons[i].name.IndexOf("Rocket") >= 0)
            {
                PickupWeapons[i].GetComponent<Renderer>().material = WeaponRocketLauncher;
            }
            if (PickupWeapons[i].name.IndexOf("Pistol") >= 0)
            {
                PickupWeapons[i].GetComponent<Renderer>().material = WeaponPistol;
            }
            if (PickupWeapons[i].name.IndexOf("Assault") >= 0)
            {
                PickupWeapons[i].GetComponent<Renderer>().material = WeaponAssaultRifle;
            }
            if (PickupWeapons[i].name.IndexOf("Sniper") >= 0)
            {
                PickupWeapons[i].GetComponent<Renderer>().material = WeaponSniperRifle;
            }
            if (PickupWeapons[i].name.IndexOf("Shot") >= 0)
            {
                PickupWeapons[i].GetComponent<Renderer>().material = WeaponShotGun;
            }
        }
        // Spawned weapons use the same mapping as well, so any new weapon type needs matching
        // checks in all three loops.
        for (int i = 0; i < SpawnedWeapons.Count; i++)
        {
            if (SpawnedWeapons[i].name.IndexOf("Rocket") >= 0)
            {
                SpawnedWeapons[i].GetComponent<Renderer>().material = WeaponRocketLauncher;
            }
            if (SpawnedWeapons[i].name.IndexOf("Pistol") >= 0)
            {
                SpawnedWeapons[i].GetComponent<Renderer>().material = WeaponPistol;
            }
            if (SpawnedWeapons[i].name.IndexOf("Assault") >= 0)
            {
                SpawnedWeapons[i].GetComponent<Renderer>().material = WeaponAssaultRifle;
            }
            if (SpawnedWeapons[i].name.IndexOf("Sniper") >= 0)
            {
                SpawnedWeapons[i].GetComponent<Renderer>().material = WeaponSniperRifle;
            }
            if (SpawnedWeapons[i].name.IndexOf("Shot") >= 0)
            {
                SpawnedWeapons[i].GetComponent<Renderer>().material = WeaponShotGun;
            }
        }
    }

}
