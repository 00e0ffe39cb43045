/*
 * Treats an inactive item as picked up. Save writes one bool per item via ES2 under a key suffixed
 * with the save slot string. On the first Update, if a load is pending, it reads those flags back
 * and applies visibility. It then disables itself, so that restore runs only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickupItemActiveManager : MonoBehaviour
{
    public static PickupItemActiveManager Instance;


    [SerializeField]
    GameObject[] Items;

    bool[] IGetFlag;



    void Awake()
    {
        Instance = this;

        // The flag array is sized to Items here. Save and CheckItemVisible index both arrays in
        // parallel, so Items must not change length afterward.
        IGetFlag = new bool[Items.GetLength(0)];

        for (int i = 0; i < IGetFlag.GetLength(0); i++)
        {
            IGetFlag[i] = false;
        }
    }

    void Update()
    {
        if (SaveGameManager.Instance.LoadFlag)
        {
            if (Load())
            {
                CheckItemVisible();
            }
        }

        // Runs unconditionally, so the load check happens on the first frame only, whether or not
        // anything was loaded.
        this.enabled = false;
    }

    public void Save()
    {
        for (int i = 0; i < Items.GetLength(0); i++)
        {
           // True means the item is inactive, which is read as already collected.
           IGetFlag[i] = !Items[i].activeSelf;
        }

        ES2.Save(IGetFlag, "IGetFlag" + SaveGameManager.Instance.SlotStr());
    }

    public bool Load()
    {
        bool Load = false;

        if (ES2.Exists("IGetFlag" + SaveGameManager.Instance.SlotStr()))
        {
            bool[] flagLoaded = ES2.LoadArray<bool>("IGetFlag" + SaveGameManager.Instance.SlotStr());
            Load = true;
            // Copies up to the shorter of the two lengths. Items missing from a shorter save keep false, meaning
            // still visible.
            for (int i = 0; i < Mathf.Min(flagLoaded.GetLength(0), IGetFlag.GetLength(0)); i++)
            {
                IGetFlag[i] = flagLoaded[i];
            }
        }

        return Load;
    }

    public void CheckItemVisible()
    {
        for (int i = 0; i < Items.GetLength(0); i++)
        {
            // Only calls SetActive when the current state differs from the saved one.
            if (Items[i].activeSelf != !IGetFlag[i])
            {
                Items[i].SetActive(!IGetFlag[i]);
            }
        }
    }
}
