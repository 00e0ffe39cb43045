/*
 * Spawns or reuses prop objects and places them on a given transform, usually a hand bone or a
 * piece of furniture. GetObj picks a prefab from the serialized fields by Type unless an existing
 * object is passed in. It then resets the object's ItemSub, adds a particle if the object has a
 * YugePos child, and switches its collider by whether the target is a hand or wrist. When
 * parenting is requested, it applies a hard-coded local pose chosen from the type, the sex
 * argument, the bone name and the name of the owning CharacterStatus object. GetObjType maps an
 * object back to a Type by finding a prefab name inside its name. The scene object HideDanberu is
 * shown and moved by its own methods, and Awake publishes the component through the static
 * Instance.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

public class DeskObjManager : MonoBehaviour
{
    /// <summary>
    /// Prefab references set in the Inspector. GetObj spawns the one matching a Type through
    /// ObjectPool, and GetObjType reads the name of each one it reaches in its checks, so every
    /// field it can reach must be assigned.
    /// </summary>
    [SerializeField] GameObject Enpitu;
    [SerializeField] GameObject Book;
    [SerializeField] GameObject Note;
    [SerializeField] GameObject SmartPhone;
    [SerializeField] GameObject Hasi;
    [SerializeField] GameObject Knife;
    [SerializeField] GameObject Fork;
    [SerializeField] GameObject Spoon;
    [SerializeField] GameObject Bentou;
    [SerializeField] GameObject Onigiri;
    [SerializeField] GameObject Sandwich;
    [SerializeField] GameObject YakisobaPan;
    [SerializeField] GameObject Coffee;
    [SerializeField] GameObject Greentea;
    [SerializeField] GameObject MelonSodaGlass;
    [SerializeField] GameObject OrangeJuiceGlass;
    [SerializeField] GameObject ColaGlass;
    [SerializeField] GameObject CoffeeCafelatte;
    [SerializeField] GameObject CoffeeCappuccino;
    [SerializeField] GameObject CoffeeBlack;
    [SerializeField] GameObject BlackTea;
    [SerializeField] GameObject ShortCake;
    [SerializeField] GameObject CheeseCake;
    [SerializeField] GameObject Macaron;
    [SerializeField] GameObject HamburgSet;
    [SerializeField] GameObject Neapolitan;
    [SerializeField] GameObject CurryAndRice;
    [SerializeField] GameObject Pizza;
    [SerializeField] GameObject Danberu;
    /// <summary>
    /// A scene object kept apart from the Danberu prefab. Only ShowDanbel and WarpDanbel touch it,
    /// and GetObj never returns it.
    /// </summary>
    [SerializeField] GameObject HideDanberu;
    [SerializeField] GameObject KabanBoy;
    [SerializeField] GameObject KabanGirl;
    /// <summary>
    /// Anchor transforms whose world position and rotation WarpDanbelKickBoxing and WarpDanbelBoku
    /// copy onto HideDanberu.
    /// </summary>
    [SerializeField] Transform DanberuPosKickBoxing;
    [SerializeField] Transform DanberuPosBoku;
    /// <summary>
    /// Members carry implicit integer values in declaration order, and Unity serializes enum fields
    /// by that integer, so inserting a member shifts the stored meaning of every later one.
    /// </summary>
    public enum Type
    {
        Enpitu,
        SmartPhone,
        Book,
        Note,
        Bentou,
        Onigiri,
        Sandwich,
        YakisobaPan,
        Coffee,
        Greentea,
        Hasi,
        Knife,
        Fork,
        /// <summary>
        /// CoffeeDesk, GreenteaDesk and None have no prefab branch in GetObj and no placement
        /// block, and GetObjType never returns them.
        /// </summary>
        CoffeeDesk,
        GreenteaDesk,
        MeronSodaGlass,
        OrangeJuiceGlass,
        ColaGlass,
        Danberu,
        Spoon,
        CoffeeCup,
        CaptinoCup,
        CafelatteCup,
        ShortCake,
        CheeseCake,
        Hamburg,
        Napori,
        Curry,
        Macaron,
        Pizza,
        TeaCup,
        /// <summary>
        /// ForkLeft reuses the Fork prefab in GetObj but has its own placement block. GetObjType
        /// never returns it, so a left fork reads back as Fork.
        /// </summary>
        ForkLeft,
        KabanBoy,
        KabanGirl,
        None,
    }
    //typeから対応するオブジェクトをInstantiateしたtrmの子として返す。
    bool isTrmLeft(Transform trm)
    {
        // Case-sensitive substring test on the bone name: "mixamorig:LeftHand" and "Hand_L" both
        // count as left. Any name containing "_L" matches, so a name with both a left and a right
        // marker passes both this test and isTrmRight.
        return trm.name.IndexOf("Left") >= 0 || trm.name.IndexOf("_L") >= 0;
    }
    bool isTrmRight(Transform trm)
    {
        // Mirrors isTrmLeft with "Right" and "_R". The Danberu block runs both tests in sequence,
        // so when both pass, the right-side pose, written second, is the one kept.
        return trm.name.IndexOf("Right") >= 0 || trm.name.IndexOf("_R") >= 0;
    }
    /// <summary>
    /// trm is the target and m_type picks both prefab and pose. ParentSet decides whether the
    /// object is parented and posed at all. sex selects the alternate poses only when it equals 1,
    /// and any other value takes the default branches. A non-null mobj is used instead of spawning,
    /// so m_type then only drives placement. The result is returned active.
    /// </summary>
    public GameObject GetObj(Transform trm,Type m_type,bool ParentSet,int sex=0, GameObject mobj = null)
    {
        // The if chain below tests a different type in each branch, so at most one branch assigns.
        // Enum names and field names differ in places, e.g. Napori takes Neapolitan, Hamburg takes
        // HamburgSet and Curry takes CurryAndRice.
        GameObject prfb = null;
        if(mobj == null)
        {
            if (m_type == Type.Enpitu)
            {
                prfb = Enpitu;
            }
            if (m_type == Type.SmartPhone)
            {
                prfb = SmartPhone;
            }
            if (m_type == Type.Note)
            {
                prfb = Note;
            }
            if (m_type == Type.Book)
            {
                prfb = Book;
            }
            if (m_type == Type.Onigiri)
            {
                prfb = Onigiri;
            }
            if (m_type == Type.Bentou)
            {
                prfb = Bentou;
            }
            if (m_type == Type.Sandwich)
            {
                prfb = Sandwich;
            }
            if (m_type == Type.YakisobaPan)
            {
                prfb = YakisobaPan;
            }
            if (m_type == Type.Coffee)
            {
                prfb = Coffee;
            }
            if (m_type == Type.Greentea)
            {
                prfb = Greentea;
            }
            if (m_type == Type.Hasi)
            {
                prfb = Hasi;
            }
            if (m_type == Type.Knife)
            {
                prfb = Knife;
            }
            // Fork and ForkLeft share this prefab. Which hand pose applies is decided later by the
            // separate Fork and ForkLeft blocks.
            if (m_type == Type.Fork || m_type == Type.ForkLeft)
            {
                prfb = Fork;
            }
            if (m_type == Type.Spoon)
            {
                prfb = Spoon;
            }
            if (m_type == Type.Danberu)
            {
                prfb = Danberu;
            }
            if (m_type == Type.KabanBoy)
            {
                prfb = KabanBoy;
            }
            if (m_type == Type.KabanGirl)
            {
                prfb = KabanGirl;
            }
            // Cup types map to differently named fields: CoffeeCup to CoffeeBlack, CafelatteCup to
            // CoffeeCafelatte, CaptinoCup to CoffeeCappuccino and TeaCup to BlackTea.
            if (m_type == Type.CoffeeCup)
            {
                prfb = CoffeeBlack;
            }
            if (m_type == Type.CafelatteCup)
            {
                prfb = CoffeeCafelatte;
            }
            if (m_type == Type.CaptinoCup)
            {
                prfb = CoffeeCappuccino;
            }
            if (m_type == Type.TeaCup)
            {
                prfb = BlackTea;
            }
            if (m_type == Type.ColaGlass)
            {
                prfb = ColaGlass;
            }
            if (m_type == Type.MeronSodaGlass)
            {
                prfb = MelonSodaGlass;
            }
            if (m_type == Type.OrangeJuiceGlass)
            {
                prfb = OrangeJuiceGlass;
            }
            if (m_type == Type.CheeseCake)
            {
                prfb = CheeseCake;
            }
            if (m_type == Type.ShortCake)
            {
                prfb = ShortCake;
            }
            if (m_type == Type.Macaron)
            {
                prfb = Macaron;
            }
            if (m_type == Type.Hamburg)
            {
                prfb = HamburgSet;
            }
            if (m_type == Type.Curry)
            {
                prfb = CurryAndRice;
            }
            if (m_type == Type.Napori)
            {
                prfb = Neapolitan;
            }
            if (m_type == Type.Pizza)
            {
                prfb = Pizza;
            }
        }
        GameObject glb;
        if(mobj == null)
        {
            // When ParentSet is true, the position and rotation given here are replaced by the
            // local pose below. Otherwise the object keeps them and stays unparented.
            glb = ObjectPool.Instantiate(prfb, trm.position, trm.localRotation);
        }
        else
        {
            // A passed-in object skips prefab lookup and spawning but still goes through every
            // reset, collider and placement step below.
            glb = mobj;
        }
        // ResetCover runs on every object, new or reused, before placement. The cup block later
        // calls RemoveCover only for hand or wrist targets, so the same cup ends in the reset
        // state on furniture and the removed state in a hand.
        ItemSub mis = glb.GetComponent<ItemSub>();
        if(mis != null)
        {
            mis.ResetCover();
        }
        // Searches the object and its children. Each call on an object with such a child asks
        // ParticleManager for a Yuge particle on it, including calls that pass a reused object
        // back in.
        YugePos ypos = glb.GetComponentInChildren<YugePos>();
        if (ypos != null)
        {
            ParticleManager.Instance.MakeParticle(ypos.gameObject, ParticleManager.Ptype.Yuge, true);
        }
        Collider co = glb.GetComponent<Collider>();
        // The test is case-sensitive: "LeftHand" and "mixamorig:RightHand" disable the collider,
        // while "hand_l" or "Wrist" leave it enabled. Both states are set explicitly because a
        // reused object may arrive in either one.
        if(trm.gameObject.name.IndexOf("Hand") >= 0 || trm.gameObject.name.IndexOf("wrist") >= 0)
        {
            if(co != null)
            {
                co.enabled = false;
            }
        }
        else
        {
            if (co != null)
            {
                co.enabled = true;
            }
        }
        if (ParentSet)
        {
            // These zero values are the base that the type blocks below overwrite. A Danberu on a
            // bone with no left or right marker keeps them.
            glb.transform.SetParent(trm);
            glb.transform.localPosition = Vector3.zero;
            glb.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            // This flag reads trm's own name, e.g. "mixamorig:RightHand". The flags after it read
            // the name of the nearest CharacterStatus on trm or its parents, and all of them stay
            // false when none is found.
            bool isMixamo = false;
            if(trm.name.IndexOf("mixamo") >= 0)
            {
                isMixamo = true;
            }
            CharacterStatus cs = trm.GetComponentInParent<CharacterStatus>();
            bool isNyan = false;
            if (cs != null && cs.gameObject.name.IndexOf("nekoS") >= 0)
            {
                isNyan = true;
            }
            bool isPool = false;
            if (cs != null && cs.gameObject.name.IndexOf("Swim") >= 0)
            {
                isPool = true;
            }
            bool isGym = false;
            if (cs != null && cs.gameObject.name.IndexOf("Gym") >= 0)
            {
                isGym = true;
            }
            bool isOnepi = false;
            if (cs != null && cs.gameObject.name.IndexOf("onepi") >= 0)
            {
                isOnepi = true;
            }
            bool isMaid = false;
            if (cs != null && cs.gameObject.name.IndexOf("brausu") >= 0)
            {
                isMaid = true;
            }
            bool isHakutyo = false;
            if (cs != null && cs.gameObject.name.IndexOf("Hakutyo") >= 0)
            {
                isHakutyo = true;
            }
            bool isEnji = false;
            if (cs != null && cs.gameObject.name.IndexOf("enji") >= 0)
            {
                isEnji = true;
            }
            bool isChild = false;
            if (cs != null && cs.gameObject.name.IndexOf("Child") >= 0)
            {
                isChild = true;
            }
            // Danberu precedence: the mixamo flag wins over sex, then sex == 1, then the default.
            // Inside each branch, the side comes from the bone name, and both sides share rotation
            // X and Y values while differing in Z and position.
            if (m_type == Type.Danberu)
            {
                if (isMixamo == true)
                {
                    if (isTrmLeft(trm))
                    {
                        glb.transform.localPosition = new Vector3(-0.17f, -0.026f, -0.091f);
                        glb.transform.localRotation = Quaternion.Euler(-99.538f, -115.126f, -62.5979f);

                    }
                    if (isTrmRight(trm))
                    {
                        glb.transform.localPosition = new Vector3(-0.186f, -0.06f, -0.045f);
                        // The Z angle works out to -123.557 degrees.
                        glb.transform.localRotation = Quaternion.Euler(-100.694f, -53.574f, -(360 - 236.443f));
                    }
                }
                else if (sex == 1)
                {
                    if (isTrmLeft(trm))
                    {
                        glb.transform.localPosition = new Vector3(-0.256f, -0.166f, 0.164f);
                        glb.transform.localRotation = Quaternion.Euler(-99.538f, -115.126f, 22.28799f);
                    }
                    if (isTrmRight(trm))
                    {
                        glb.transform.localPosition = new Vector3(-0.076f, -0.129f, 0.211f);
                        glb.transform.localRotation = Quaternion.Euler(-100.694f, -53.574f, -35.130f);
                    }
                }
                else
                {
                    if (isTrmLeft(trm))
                    {
                        glb.transform.localPosition = new Vector3(-0.268f, -0.164f, 0.157f);
                        glb.transform.localRotation = Quaternion.Euler(-99.538f, -115.126f, 22.28799f);
                    }
                    if (isTrmRight(trm))
                    {
                        glb.transform.localPosition = new Vector3(-0.027f, -0.1388f, 0.19f);
                        glb.transform.localRotation = Quaternion.Euler(-100.694f, -53.574f, -35.130f);
                    }
                }
            }
            // Both bag types share these poses. sex picks the base pose, and within that branch a
            // mixamo bone replaces it.
            if (m_type == Type.KabanBoy || m_type == Type.KabanGirl)
            {
                Debug.Log("KabanObj");
                if (sex == 1)
                {
                    glb.transform.localPosition = new Vector3(0.3223729f, -0.66f, -0.259052f);
                    glb.transform.localRotation = Quaternion.Euler(13.73f, -95.923f, 0.633f);
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(0.265f, 0.36f, 0.537f);
                        glb.transform.localRotation = Quaternion.Euler(65.304f, 12.909f,360 - 166.289f);
                    }
                }
                else
                {
                    glb.transform.localPosition = new Vector3(0.3223734f, -0.610f, -0.2590554f);
                    glb.transform.localRotation = Quaternion.Euler(13.7300f, -95.9234f, 0.633f);
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(0.265f, 0.389f, 0.472f);
                        glb.transform.localRotation = Quaternion.Euler(114.696f, -167.091f, 13.711f);
                    }
                }
            }
            // Enpitu depends on sex only; the mixamo flag is not consulted.
            if (m_type == Type.Enpitu)
            {
                if (sex == 1)
                {
                    glb.transform.localPosition = new Vector3(0.0869f, 0.0171f, 0.0653f);
                    glb.transform.localRotation = Quaternion.Euler(217.57f, 0f, 0f);
                }
                else
                {
                    glb.transform.localPosition = new Vector3(0.1353f, 0.0275f, 0.0877f);
                    glb.transform.localRotation = Quaternion.Euler(-137.825f, -7.174f, -3.6659f);
                }
            }
            if (m_type == Type.SmartPhone)
            {
                // SmartPhone uses one pose for every sex and rig.
                glb.transform.localPosition = new Vector3(-0.153f, -0.053f, 0.06f);
                glb.transform.localRotation = Quaternion.Euler(-154.56f, -7.9829f, 7.4949f);
            }
            // The Note pose depends on the furniture: targets named with "Group 2906",
            // "officechairblue" or "officechairBlue" take the first pose, and any other target
            // takes the second.
            if (m_type == Type.Note)
            {
                if(trm.gameObject.name.IndexOf("Group 2906") >= 0 || trm.gameObject.name.IndexOf("officechairblue") >= 0 || 
                    trm.gameObject.name.IndexOf("officechairBlue") >=0)
                {
                    glb.transform.localPosition = new Vector3(0.108f, 0.398f, 0.735f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                }
                else
                {
                    glb.transform.localPosition = new Vector3(-0.2122f, 0.7428f, 0.0831f);
                    glb.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
                }
            }
            if (m_type == Type.Book)
            {
                // Book and Bentou use a single fixed pose regardless of sex.
                glb.transform.localPosition = new Vector3(-0.384f, 0.397f, 0.375f);
                glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            }
            if (m_type == Type.Hasi)
            {

                // Hasi differs by sex only in position; the two rotations are the same apart from
                // float rounding.
                if (sex == 1)
                {
                    glb.transform.localPosition = new Vector3(0.1746f, -0.1564f, -0.0492f);
                    glb.transform.localRotation = Quaternion.Euler(-137.825f, -7.174011f, -116.83f);
                }
                else
                {
                    glb.transform.localPosition = new Vector3(0.2169f, -0.1319f, -0.0377f);
                    glb.transform.localRotation = Quaternion.Euler(-137.825f, -7.174f, -116.83f);
                }
            }
            if (m_type == Type.Knife)
            {
                // Knife, Fork, ForkLeft and Spoon all branch on sex first and on the mixamo flag
                // second, giving up to four poses each.
                if (sex == 1)
                {
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(-0.172f, 0.258f, -0.071f);
                        glb.transform.localRotation = Quaternion.Euler(-185.163f, -30.91901f, 49.48399f);
                    }
                    else
                    {
                        glb.transform.localPosition = new Vector3(0.2476f, 0.0095f, 0.0933f);
                        glb.transform.localRotation = Quaternion.Euler(-62.463f, 183.36f, -32.873f);
                    }
                }
                else
                {
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(-0.0992f, 0.2677f, 0.0485f);
                        glb.transform.localRotation = Quaternion.Euler(-9.860001f, -191.997f, 252.56f);

                    }
                    else
                    {
                        glb.transform.localPosition = new Vector3(0.3242f, 0.0317f, 0.1314f);
                        glb.transform.localRotation = Quaternion.Euler(-117.537f, 3.359f, 147.127f);
                    }
                }
            }
            if (m_type == Type.Fork)
            {
                if (sex == 1)
                {
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(0.03f, 0.228f, 0.117f);
                        glb.transform.localRotation = Quaternion.Euler(-157.225f, 63.049f, 72.19599f);
                    }
                    else
                    {
                        // For Fork, the non-mixamo pose is the same for both sexes.
                        glb.transform.localPosition = new Vector3(0.2197197f, -0.1354529f, -0.1259616f);
                        glb.transform.localRotation = Quaternion.Euler(169.388f, 219.822f, -30.36499f);
                    }
                }
                else
                {
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(0.002450302f, 0.1932405f, 0.1505734f);
                        glb.transform.localRotation = Quaternion.Euler(-46.575f, -162.406f, 265.764f);

                    }
                    else
                    {
                        glb.transform.localPosition = new Vector3(0.2197197f, -0.1354529f, -0.1259616f);
                        glb.transform.localRotation = Quaternion.Euler(169.388f, 219.822f, -30.36499f);
                    }
                }
            }
            if (m_type == Type.ForkLeft)
            {
                if (sex == 1)
                {
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(-0.007f, 0.265f, 0.017f);
                        glb.transform.localRotation = Quaternion.Euler(-192.221f, 105.126f, 93.562f);
                    }
                    else
                    {
                        glb.transform.localPosition = new Vector3(-0.2781f, -0.0894f, 0.0611f);
                        glb.transform.localRotation = Quaternion.Euler(180.175f, 8.286987f, -16.07397f);
                    }
                }
                else
                {
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(0.1071f, 0.2616f, -0.0619f);
                        glb.transform.localRotation = Quaternion.Euler(-18.324f, -82.867f, 287.764f);

                    }
                    else
                    {
                        glb.transform.localPosition = new Vector3(-0.3537f, -0.0359f, 0.0103f);
                        glb.transform.localRotation = Quaternion.Euler(-192.061f, -10.2179f, -2.776f);
                    }
                }
            }
            if (m_type == Type.Spoon)
            {
                if (sex == 1)
                {
                    // Spoon reuses Fork's two mixamo poses and Fork's non-mixamo pose for sex
                    // other than 1. Only the sex == 1 non-mixamo pose is its own.
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(0.03f, 0.228f, 0.117f);
                        glb.transform.localRotation = Quaternion.Euler(-157.225f, 63.049f, 72.19599f);
                    }
                    else
                    {
                        glb.transform.localPosition = new Vector3(0.1888f, -0.1899f, -0.0341f);
                        glb.transform.localRotation = Quaternion.Euler(-21.798f, 52.305f, 122.802f);
                    }
                }
                else
                {
                    if (isMixamo == true)
                    {
                        glb.transform.localPosition = new Vector3(0.002450302f, 0.1932405f, 0.1505734f);
                        glb.transform.localRotation = Quaternion.Euler(-46.575f, -162.406f, 265.764f);

                    }
                    else
                    {
                        glb.transform.localPosition = new Vector3(0.2197197f, -0.1354529f, -0.1259616f);
                        glb.transform.localRotation = Quaternion.Euler(169.388f, 219.822f, -30.36499f);
                    }
                }
            }
            if (m_type == Type.Onigiri)
            {
                if (sex == 1)
                {
                    // Onigiri depends on sex only, and both rotations share the same Z angle.
                    glb.transform.localPosition = new Vector3(-0.008f, -0.034f, -0.015f);
                    glb.transform.localRotation = Quaternion.Euler(-19f, 25.761f, -51.44f);
                }
                else
                {
                    glb.transform.localPosition = new Vector3(0.069f, -0.059f, -0.029f);
                    glb.transform.localRotation = Quaternion.Euler(-8.9f, 37f, -51.44f);
                }
            }
            if (m_type == Type.Bentou)
            {
                glb.transform.localPosition = new Vector3(-0.4332f, 0.7208f, 0.097f);
                glb.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }
            if (m_type == Type.Sandwich)
            {
                // Only the position depends on sex; the rotation set after the branch applies to
                // both.
                if(sex == 1)
                {
                    glb.transform.localPosition = new Vector3(-0.035f, -0.202f, -0.093f);
                }
                else
                {
                    glb.transform.localPosition = new Vector3(0.108f, -0.185f, -0.146f);
                }
                glb.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }
            if (m_type == Type.YakisobaPan)
            {
                if (sex == 1)
                {
                    glb.transform.localPosition = new Vector3(0.067f, -0.034f, 0.166f);
                }
                else
                {
                    glb.transform.localPosition = new Vector3(0.1541f, -0.0572f, 0.1351f);
                }
                glb.transform.localRotation = Quaternion.Euler(60.2f, 112.1f, 2.9f);
            }
            if (m_type == Type.Coffee)
            {
                // Coffee and Greentea share the same offset and a 90 degree X turn.
                glb.transform.localPosition = new Vector3(0.077f, 0f, -0.037f);
                glb.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            }
            if (m_type == Type.Greentea)
            {
                glb.transform.localPosition = new Vector3(0.077f, 0f, -0.037f);
                glb.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            }
            if (m_type == Type.Hamburg)
            {
                // Desk-side food poses. They are also the starting values that the kissatenisu and
                // counterchair corrections later shift or replace.
                glb.transform.localPosition = new Vector3(0.776f, 0.410f, -0.200f);
                glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            }
            if (m_type == Type.Napori)
            {
                glb.transform.localPosition = new Vector3(0.835f, 0.41f, -0.194f);
                glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            }
            if (m_type == Type.Curry)
            {
                glb.transform.localPosition = new Vector3(0.821f, 0.41f, -0.496f);
                glb.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }
            if (m_type == Type.Pizza)
            {
                glb.transform.localPosition = new Vector3(0.791f, 0.41f, -0.12f);
                glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            }
            if (m_type == Type.Macaron)
            {
                glb.transform.localPosition = new Vector3(0.855f, 0.41f, -0.206f);
                glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            }
            // This reads the same component as mis above. RemoveCover below undoes the ResetCover
            // state only for hand or wrist targets.
            ItemSub isub = glb.GetComponent<ItemSub>(); 
            // Cups start from a desk pose. For a hand or wrist target, precedence is Child, then
            // nekoS, then sex == 1, then the default, and flags later in a chain are not checked
            // once an earlier one matches.
            if (m_type == Type.CoffeeCup ||
                m_type == Type.CafelatteCup ||
                m_type == Type.CaptinoCup ||
                m_type == Type.TeaCup)
            {
                glb.transform.localPosition = new Vector3(0.885f,0.4187f, -0.278f);
                glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                if (trm.gameObject.name.IndexOf("Hand") >= 0 || trm.gameObject.name.IndexOf("wrist") >= 0)
                {
                    if (isub != null)
                    {
                        isub.RemoveCover();
                    }
                    // A Child owner takes this pose even when sex is 1 or nekoS also appears in
                    // the name.
                    if (isChild)
                    {
                        glb.transform.localPosition = new Vector3(0.1011f, -0.1435f, -0.0586f);
                        glb.transform.localRotation = Quaternion.Euler(-39.204f, 98.26601f, 91.29501f);
                    }
                    else if (isNyan)
                    {
                        glb.transform.localPosition = new Vector3(0.156f, -0.277f, -0.117f);
                        glb.transform.localRotation = Quaternion.Euler(-52.388f, 97.78201f, 91.644f);
                    }
                    else if (sex == 1)
                    {
                        glb.transform.localPosition = new Vector3(0.154f, -0.170f, -0.047f);
                        glb.transform.localRotation = Quaternion.Euler(-52.388f, 97.78201f, 91.644f);
                        // Swim and then Gym only move the position and keep the rotation above,
                        // and the onepi, brausu, Hakutyo and mixamo chain that follows can still
                        // overwrite both. Example: an owner named with both "Gym" and "onepi" ends
                        // at (0.0563, 0.1092, 0.1569) with the onepi rotation.
                        if (isPool)
                        {
                            glb.transform.localPosition = new Vector3(0.1449f, -0.1442f, -0.0556f);
                        }
                        if (isGym)
                        {
                            glb.transform.localPosition = new Vector3(0.1251f, -0.1716f, -0.0599f);
                        }
                        if (isOnepi)
                        {
                            glb.transform.localPosition = new Vector3(0.0563f, 0.1092f, 0.1569f);
                            glb.transform.localRotation = Quaternion.Euler(-133.212f, -3.578979f, 104.356f);
                        }
                        else if (isMaid)
                        {
                            glb.transform.localPosition = new Vector3(0.0402f, 0.114f, 0.161f);
                            glb.transform.localRotation = Quaternion.Euler(-133.212f, -3.578979f, 97.849f);

                        }
                        else if (isHakutyo)
                        {
                            glb.transform.localPosition = new Vector3(0.1235f, -0.1709f, -0.0411f);
                            glb.transform.localRotation = Quaternion.Euler(-38.636f, 98.28201f, 91.284f);
                        }
                        else if (isMixamo)
                        {
                            glb.transform.localPosition = new Vector3(0.03559405f,0.03313111f,0.1679787f);
                            glb.transform.localRotation = Quaternion.Euler(-79.372f,157.848f,-66.58f);

                        }
                    }
                    else
                    {
                        // For sex other than 1, the chain is Swim, then Hakutyo, then mixamo, then
                        // the default. The Swim pose equals the mixamo pose.
                        if (isPool)
                        {
                            glb.transform.localPosition = new Vector3(0.07993487f, 0.08932441f, 0.1785498f);
                            glb.transform.localRotation = Quaternion.Euler(-60.984f, 206.575f, -99.44f);
                        }
                        else if (isHakutyo)
                        {
                            glb.transform.localPosition = new Vector3(0.0937f, -0.1636f, -0.0624f);
                            glb.transform.localRotation = Quaternion.Euler(-28.299f, 96.23f, 99.91501f);

                        }
                        else if (isMixamo)
                        {
                            glb.transform.localPosition = new Vector3(0.07993487f, 0.08932441f, 0.1785498f);
                            glb.transform.localRotation = Quaternion.Euler(-60.984f, 206.575f, -99.44f);
                            // enji only shifts the position of the mixamo pose and keeps its
                            // rotation.
                            if (isEnji)
                            {
                                glb.transform.localPosition = new Vector3(0.076f, 0.081f, 0.163f);
                            }
                        }
                        else
                        {
                            // Used for a hand target with sex other than 1 when none of Swim,
                            // Hakutyo or mixamo applies.
                            glb.transform.localPosition = new Vector3(0.1992f, -0.1425f, -0.0396f);
                            glb.transform.localRotation = Quaternion.Euler(-52.388f, 97.78201f, 91.644f);
                        }
                    }
                }
            }
            // Glasses follow the cup pattern without a cover step. The desk pose comes first, then
            // for a hand or wrist target the order is Child, nekoS, sex == 1 and the default.
            if(m_type == Type.MeronSodaGlass || m_type == Type.OrangeJuiceGlass || m_type == Type.ColaGlass)
            {
                glb.transform.localPosition = new Vector3(0.8808f, 0.41f, -0.259f);
                glb.transform.localRotation = Quaternion.Euler(0, 90f, 0);
                if (trm.gameObject.name.IndexOf("Hand") >= 0 || trm.gameObject.name.IndexOf("wrist") >= 0)
                {
                    if (isChild)
                    {
                        glb.transform.localPosition = new Vector3(0.0255f, -0.0588f, -0.1637f);
                        glb.transform.localRotation = Quaternion.Euler(0f, 90.00001f, 106.346f);
                    }
                    else if (isNyan)
                    {
                        glb.transform.localPosition = new Vector3(0.076f, -0.097f, -0.333f);
                        glb.transform.localRotation = Quaternion.Euler(0f, 90f, 106.346f);
                    }
                    else if (sex == 1)
                    {
                        glb.transform.localPosition = new Vector3(0.019f, -0.072f, -0.167f);
                        glb.transform.localRotation = Quaternion.Euler(0f, 90f, 106.346f);
                        // Gym and onepi write the same values as the sex == 1 base, so for those
                        // owners the pose stays as set above. brausu, Hakutyo and mixamo are
                        // checked only when onepi is absent.
                        if (isGym)
                        {
                            glb.transform.localPosition = new Vector3(0.019f, -0.072f, -0.167f);
                            glb.transform.localRotation = Quaternion.Euler(0f, 90f, 106.346f);
                        }
                        if (isOnepi)
                        {
                            glb.transform.localPosition = new Vector3(0.019f, -0.072f, -0.167f);
                            glb.transform.localRotation = Quaternion.Euler(0f, 90f, 106.346f);
                        }
                        else if (isMaid)
                        {
                            glb.transform.localPosition = new Vector3(0.1352f, 0.0527f, 0.0929f);
                            glb.transform.localRotation = Quaternion.Euler(153.003f, 16.49199f, 129.575f);

                        }
                        else if (isHakutyo)
                        {
                            glb.transform.localPosition = new Vector3(-0.0352f, -0.0866f, -0.1172f);
                            glb.transform.localRotation = Quaternion.Euler(-6.167f, 111.619f, 105.167f);
                        }
                        else if (isMixamo)
                        {
                            glb.transform.localPosition = new Vector3(0.165f, 0.128f, 0.072f);
                            glb.transform.localRotation = Quaternion.Euler(28.934f, 184.63f, 272.794f);
                        }
                    }
                    else
                    {
                        // For sex other than 1, only the mixamo flag changes the glass pose.
                        if (isMixamo)
                        {
                            glb.transform.localPosition = new Vector3(0.1426f, 0.0547f, -0.0222f);
                            glb.transform.localRotation = Quaternion.Euler(16.33f, 2.592f, 90.729f);
                        }
                        else
                        {
                            glb.transform.localPosition = new Vector3(0.0866f, -0.072f, -0.167f);
                            glb.transform.localRotation = Quaternion.Euler(0f, 90f, 106.346f);
                        }
                    }
                }
            }
            if(m_type == Type.ShortCake)
            {
                // ShortCake and CheeseCake differ only slightly in x and z. Both are the base that
                // the corrections below shift.
                glb.transform.localPosition = new Vector3(0.8178f, 0.41f, -0.166f);
                glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            }
            if (m_type == Type.CheeseCake)
            {
                glb.transform.localPosition = new Vector3(0.8198f, 0.41f, -0.173f);
                glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);

            }
            //ATROPOSのデスクの位置補正
            if(trm.gameObject.name.IndexOf("kissatenisu") >= 0)
            {
                // Runs after every type block, so it overrides them for targets named with
                // "kissatenisu". Pizza and Curry get fixed poses, while the cakes and every other
                // type are shifted from the pose already set. Example: Hamburg starts at (0.776,
                // 0.410, -0.200) and ends at (0.061, 0.385, 0.800) with zero rotation, and a cake
                // shifts z by 0.8 instead of 1.
                if (m_type == Type.Pizza)
                {
                    glb.transform.localPosition = new Vector3(0.076f,0.385f,1.09f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                }
                else if (m_type == Type.Curry)
                {
                    glb.transform.localPosition = new Vector3(0.350f,0.385f,0.750f);
                    glb.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
                }
                else if (m_type == Type.CheeseCake || m_type == Type.ShortCake)
                {
                    glb.transform.localPosition = new Vector3(glb.transform.localPosition.x - 0.715f, 0.385f, glb.transform.localPosition.z + 0.8f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else
                {
                    glb.transform.localPosition = new Vector3(glb.transform.localPosition.x - 0.715f, 0.385f, glb.transform.localPosition.z + 1f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
            }
            //counterの位置補正
            if(trm.gameObject.name.IndexOf("counterchair") >= 0)
            {
                // The same approach for targets named with "counterchair", at height 1.065.
                // Macaron, Pizza, Curry and the cakes take fixed poses, and anything else moves x
                // by -0.15 and z by +0.665. Example: Napori at (0.835, 0.41, -0.194) becomes
                // (0.685, 1.065, 0.471) with a 90 degree Y turn. A name holding both markers gets
                // this shift on top of the one above.
                if (m_type == Type.Macaron)
                {
                    glb.transform.localPosition = new Vector3(0.80f, 1.065f, 0.460f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                }
                else if (m_type == Type.Pizza)
                {
                    glb.transform.localPosition = new Vector3(0.67f, 1.065f, 0.460f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                }
                else if (m_type == Type.Curry)
                {
                    glb.transform.localPosition = new Vector3(0.66f, 1.065f, 0.15f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else if (m_type == Type.CheeseCake || m_type == Type.ShortCake)
                {
                    glb.transform.localPosition = new Vector3(0.68f, 1.065f, 0.48f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                }
                else
                {
                    glb.transform.localPosition = new Vector3(glb.transform.localPosition.x - 0.15f, 1.065f, glb.transform.localPosition.z + 0.665f);
                    glb.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                }
            }
        }
        // Activated last, after every pose change and whether or not ParentSet was true, so an
        // object that arrives inactive is turned on here.
        glb.SetActive(true);
        return glb;
    }
    public void ShowDanbel(bool bl)
    {
        // Shows or hides only the scene object HideDanberu; any Danberu spawned by GetObj is
        // unaffected.
        HideDanberu.SetActive(bl);
    }
    public void WarpDanbel(Transform trm)
    {
        // Sets the world position and rotation in one call. HideDanberu keeps its current parent,
        // so its local values follow from that parent.
        HideDanberu.transform.SetPositionAndRotation(trm.position, trm.rotation);
    }
    public void WarpDanbelBoku()
    {
        // Convenience wrappers that warp HideDanberu to one of the two serialized anchors.
        WarpDanbel(DanberuPosBoku);
    }
    public void WarpDanbelKickBoxing()
    {
        WarpDanbel(DanberuPosKickBoxing);
    }
    public Type GetObjType(GameObject gobj)
    {
        // Returns the first Type whose prefab name occurs inside gobj's name, checking in the
        // order below. Substring matching lets names with extra text, such as a "(Clone)" suffix,
        // still resolve. If one prefab name contains another, whichever is checked earlier claims
        // both.
        if(gobj.name.IndexOf(Enpitu.name) >= 0)
        {
            return Type.Enpitu;
        }
        if (gobj.name.IndexOf(SmartPhone.name) >= 0)
        {
            return Type.SmartPhone;
        }
        if (gobj.name.IndexOf(Note.name) >= 0)
        {
            return Type.Note;
        }
        if (gobj.name.IndexOf(Book.name) >= 0)
        {
            return Type.Book;
        }
        if (gobj.name.IndexOf(Onigiri.name) >= 0)
        {
            return Type.Onigiri;
        }
        if (gobj.name.IndexOf(Bentou.name) >= 0)
        {
            return Type.Bentou;
        }
        if (gobj.name.IndexOf(Sandwich.name) >= 0)
        {
            return Type.Sandwich;
        }
        if (gobj.name.IndexOf(YakisobaPan.name) >= 0)
        {
            return Type.YakisobaPan;
        }
        // Coffee is tested before CoffeeBlack, CoffeeCafelatte and CoffeeCappuccino. If Coffee's
        // prefab name is part of theirs, those cups come back as Coffee.
        if (gobj.name.IndexOf(Coffee.name) >= 0)
        {
            return Type.Coffee;
        }
        if (gobj.name.IndexOf(Greentea.name) >= 0)
        {
            return Type.Greentea;
        }
        // A Hasi name returns Type.Hasi here.
        if (gobj.name.IndexOf(Hasi.name) >= 0)
        {
            return Type.Hasi;
        }
        if (gobj.name.IndexOf(Knife.name) >= 0)
        {
            return Type.Knife;
        }
        if (gobj.name.IndexOf(Fork.name) >= 0)
        {
            return Type.Fork;
        }
        if (gobj.name.IndexOf(Spoon.name) >= 0)
        {
            return Type.Spoon;
        }
        if (gobj.name.IndexOf(Danberu.name) >= 0)
        {
            return Type.Danberu;
        }
        // Cup and glass prefabs map back to enum names that differ from their field names,
        // matching the mapping in GetObj.
        if (gobj.name.IndexOf(CoffeeBlack.name) >= 0)
        {
            return Type.CoffeeCup;
        }
        if (gobj.name.IndexOf(CoffeeCafelatte.name) >= 0)
        {
            return Type.CafelatteCup;
        }
        if (gobj.name.IndexOf(CoffeeCappuccino.name) >= 0)
        {
            return Type.CaptinoCup;
        }
        if (gobj.name.IndexOf(BlackTea.name) >= 0)
        {
            return Type.TeaCup;
        }
        if (gobj.name.IndexOf(ColaGlass.name) >= 0)
        {
            return Type.ColaGlass;
        }
        if (gobj.name.IndexOf(MelonSodaGlass.name) >= 0)
        {
            return Type.MeronSodaGlass;
        }
        if (gobj.name.IndexOf(OrangeJuiceGlass.name) >= 0)
        {
            return Type.OrangeJuiceGlass;
        }
        if (gobj.name.IndexOf(CheeseCake.name) >= 0)
        {
            return Type.CheeseCake;
        }
        if (gobj.name.IndexOf(ShortCake.name) >= 0)
        {
            return Type.ShortCake;
        }
        if (gobj.name.IndexOf(Macaron.name) >= 0)
        {
            return Type.Macaron;
        }
        if (gobj.name.IndexOf(HamburgSet.name) >= 0)
        {
            return Type.Hamburg;
        }
        if (gobj.name.IndexOf(CurryAndRice.name) >= 0)
        {
            return Type.Curry;
        }
        if (gobj.name.IndexOf(Neapolitan.name) >= 0)
        {
            return Type.Napori;
        }
        if (gobj.name.IndexOf(Pizza.name) >= 0)
        {
            return Type.Pizza;
        }
        // With no match, the result is Book rather than None, so callers cannot tell an unknown
        // object from a real Book by this value.
        return Type.Book;
    }
    /// <summary>
    /// Set by Awake to the most recently awakened instance. It is null until then, so callers must
    /// run after this component's Awake.
    /// </summary>
    public static DeskObjManager Instance;
    private void Awake()
    {
        Instance = this;
    }
}
