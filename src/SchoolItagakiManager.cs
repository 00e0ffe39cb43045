/*
 * Hides the MeshRenderer-bearing objects under three group roots, Itagaki_Sugaku, Itagaki_Eigo and
 * Itagaki_Kokugo, either all at once or one group at a time. Awake stores the component in the
 * static Instance so other scripts can call the reset methods without holding a reference. Each
 * reset collects the renderers under a group root and deactivates the GameObject of each one that
 * is still active.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;


/// <summary>
/// 板垣モデル 表示非表示管理
/// </summary>
public class SchoolItagakiManager : MonoBehaviour
{
    public GameObject Itagaki_Sugaku;
    public GameObject Itagaki_Eigo;
    public GameObject Itagaki_Kokugo;

    /// <summary>
    /// Set in Awake; the last instance to wake wins, and any call made before that finds it null.
    /// </summary>
    public static SchoolItagakiManager Instance;


    public Transform[] ItagakiPos;

    void Awake()
    {
        Instance = this; 
    }

    /// <summary>
    /// 板垣を全て非表示に設定する
    /// </summary>
    public void ResetAll()
    {
        // GetComponentsInChildren skips inactive objects and includes the root itself, so a root
        // carrying a MeshRenderer would hide the whole group. The array is fetched once, so
        // deactivating one entry does not change what the loop visits.
        MeshRenderer[] Itagaki = Itagaki_Eigo.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < Itagaki.GetLength(0); i++)
        {
            if (Itagaki[i].gameObject.activeSelf == true)
            {
                Itagaki[i].gameObject.SetActive(false);
            }
        }
        Itagaki = Itagaki_Sugaku.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < Itagaki.GetLength(0); i++)
        {
            if (Itagaki[i].gameObject.activeSelf == true)
            {
                Itagaki[i].gameObject.SetActive(false);
            }
        }
        Itagaki = Itagaki_Kokugo.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < Itagaki.GetLength(0); i++)
        {
            if (Itagaki[i].gameObject.activeSelf == true)
            {
                Itagaki[i].gameObject.SetActive(false);
            }
        }
    }

    public void ResetSugaku()
    {
        MeshRenderer[] Itagaki = Itagaki_Sugaku.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < Itagaki.GetLength(0); i++)
        {
            if (Itagaki[i].gameObject.activeSelf == true)
            {
                Itagaki[i].gameObject.SetActive(false);
            }
        }
    }

    public void ResetEigo()
    {
        MeshRenderer[] Itagaki = Itagaki_Eigo.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < Itagaki.GetLength(0); i++)
        {
            if (Itagaki[i].gameObject.activeSelf == true)
            {
                Itagaki[i].gameObject.SetActive(false);
            }
        }
    }

    public void ResetKokugo()
    {
        MeshRenderer[] Itagaki = Itagaki_Kokugo.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < Itagaki.GetLength(0); i++)
        {
            if (Itagaki[i].gameObject.activeSelf == true)
            {
                Itagaki[i].gameObject.SetActive(false);
            }
        }
    }

}
