/*
 * Saves and restores which money objects have been taken, storing one flag per object under a key
 * that includes the save slot. A true flag means the object is inactive. On its first Update, it
 * loads and applies the flags if a load is pending, then disables itself so this happens only
 * once.
 */
using UnityEngine;

public class MoneyActiveManager : MonoBehaviour
{
    public static MoneyActiveManager Instance;

    [SerializeField]
    GameObject[] Moneys;

    bool[] MoneyFlag;


    private void Awake()
    {
        Instance = this;
        MoneyFlag = new bool[Moneys.GetLength(0)];
        for (int i = 0; i < MoneyFlag.GetLength(0); i++) MoneyFlag[i] = false;
    }

    private void Update()
    {
        if (SaveGameManager.Instance.LoadFlag)
        {
            if (Load()) CheckMoneyVisible();
        }
        this.enabled = false;
    }


    public void Save()
    {
        for (int i = 0; i < Moneys.GetLength(0); i++)
            MoneyFlag[i] = !Moneys[i].activeSelf;
        ES2.Save(MoneyFlag, "MoneyFlag" + SaveGameManager.Instance.SlotStr());
    }


    public bool Load()
    {
        bool ret = false;
        string key = "MoneyFlag" + SaveGameManager.Instance.SlotStr();
        if (ES2.Exists(key))
        {
            bool[] _moneyFlag = ES2.LoadArray<bool>(key);
            ret = true;
            // Copies up to the shorter of the two lengths. A shorter save leaves the remaining flags
            // unchanged.
            for (int i = 0; i < Mathf.Min(_moneyFlag.GetLength(0), MoneyFlag.GetLength(0)); i++)
                MoneyFlag[i] = _moneyFlag[i];
        }
        return ret;
    }


    public void CheckMoneyVisible()
    {
        // Calls SetActive only where the current state differs from the stored one, leaving
        // matching objects untouched.
        for (int i = 0; i < Moneys.GetLength(0); i++)
            if (Moneys[i].activeSelf != !MoneyFlag[i])
                Moneys[i].SetActive(!MoneyFlag[i]);
    }
}
