/*
 * Keeps a scene-wide ItemManager holding an inspector array of ItemSub, and defines ItemSub, the
 * per-item component. Item list code reads its Name, type, value and Recovery. ItemSub can also
 * hide or show child objects around an optional cover object.
 */
using UnityEngine;
using GlobalDefine;

public class ItemManager : MonoBehaviour
{
    public static ItemManager Instance;

    public ItemSub[] itemsubs;

    private void Awake()
    {
        Instance = this;
    }
}

/*-----------------*/
/*     Itemsub     */
/*-----------------*/
public class ItemSub : MonoBehaviour
{
    /* 変数 */
    /*-----------------*/
    /*     Setting     */
    /*-----------------*/
    public enum Type
    {
        Money,
        None,
        Recovery,
        Treasures,
        Eat,
        Drink,
        Key,
        HairAcce,
        RocketBullet,
        PistolBullet,
        AssaultRifleBullet,
        SniperRifleBullet,
        ShotGunBullet,
        Medicine,
        LandMine,
        RollingPlate,
        Kaban,
        DanceMyst,
        Charm
    }


    /// <summary>
    /// Used as the localization key for list labels and for the name-specific hand poses.
    /// </summary>
    [SerializeField] public string Name = string.Empty;
    [SerializeField] public Type type = Type.None;
    /// <summary>
    /// Divided with integer division by 50 for mood and likability and by 20 for hunger, so small
    /// values can add nothing.
    /// </summary>
    [SerializeField] public int value = 100;
    [SerializeField] public int Amount = 0;
    [SerializeField] public int Recovery = 0;

    /// <summary>
    /// All three cover methods do nothing while this is null.
    /// </summary>
    [SerializeField] public GameObject CoverObj = null;
    [SerializeField] public bool OnlyOne = false;

    /* 関数 */
    /*-----------------*/
    /*     Cover set   */
    /*-----------------*/
    //カバーを外す
    public void RemoveCover()
    {
        if (CoverObj != null)
        {
            CoverObj.SetActive(false);
        }
    }
    //カバー以外消す
    public void RemoveNoneCover()
    {
        if (CoverObj != null)
        {
            // Iterating a Transform visits only direct children; every child except the cover is
            // hidden.
            foreach (Transform Tran in transform)
            {
                if( Tran.gameObject != CoverObj )
                {
                    Tran.gameObject.SetActive(false);
                }
            }
        }
    }
    //アイテム全部見せる(カバーも)
    public void ResetCover()
    {
        if (CoverObj != null)
        {
            // Reactivates every direct child, the cover included.
            foreach (Transform Tran in transform)
            {
                Tran.gameObject.SetActive(true);
            }
        }
    }
}
