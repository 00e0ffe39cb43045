/*
 * Singleton that holds which ad-unlockable item category and index the in-game ad canvas targets;
 * SetUnlockItem stores both for later readers.
 */
using DG.Tweening;
using UnityEngine;

public class CanvasAdsUnlockManager : MonoBehaviour
{
    public static CanvasAdsUnlockManager Instance;

    public enum Type
    {
        // InGame用広告アイテム管理
        Cloth,
        Face,
        Hair,
        Acce,
        Glasses,
        CharaChange,
    }

    public Type Unlocktype;

    public int UnlockNum; //種類データ

    [SerializeField] private bool UnActiveOnStart; //最初に非アクティブ化

    private void Awake()
    {
        // The last instance to wake becomes Instance, and it is set before any deactivation, so
        // the canvas stays reachable even when it starts hidden.
        Instance = this;

        if (this.UnActiveOnStart)
            this.gameObject.SetActive(false);
    }

    public void SetUnlockItem(Type type, int num)
    {
        this.Unlocktype = type;
        this.UnlockNum = num;
    }
}
