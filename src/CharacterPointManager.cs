/*
 * Keeps a fixed pool of 151 dummy objects that stand in for mob characters; Start clones the Dummy
 * template into every slot, parked inactive at y = -1. Add binds a mob to slot gid, moves the
 * dummy there and activates it, or clears the slot when the mob is null. Update refreshes one
 * active dummy per frame, cycling through slots 0 to DummyCnt.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPointManager : MonoBehaviour
{
    [Multiline]
    public string Setumei;
    [SerializeField] private GameObject Dummy;


    private GameObject[] DummyObj = new GameObject[151];
    private IsRenderedDummy[] m_IsRenderedDummy = new IsRenderedDummy[151];
    /// <summary>
    /// Holds the gid from the latest successful Add and bounds the Update scan; -1 means nothing
    /// has been added yet.
    /// </summary>
    [SerializeField] private int DummyCnt = -1;
    public static CharacterPointManager Instance;
    private int UpdateCnt;
    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        Quaternion quaternion = default(Quaternion);
        quaternion = Quaternion.identity;
        int i;
        for (i = 0; i < DummyObj.GetLength(0); i++)
        {
            DummyObj[i] = Instantiate(Dummy, new Vector3(0, -1,0), quaternion);
            m_IsRenderedDummy[i] = DummyObj[i].GetComponent<IsRenderedDummy>();
            DummyObj[i].SetActive(false);
        }
        // The template is hidden after cloning so that only the pooled copies remain active.
        Dummy.SetActive(false);
    }

    public GameObject Add(GameObject mobObj,int gid)
    {
        if (mobObj == null)
        {
            if (gid >= 0)
            {
                DummyObj[gid].GetComponent<IsRenderedDummy>().MobObj = null;
                DummyObj[gid].SetActive(false);
            }
            return null;
        }

        // A gid of -1, or one past the 151 slots, is rejected with null.
        if ((gid == -1) || (gid >= DummyObj.GetLength(0)))
        {
            return null;
        }
        DummyCnt = gid;
        Debug.Log("Dummy"+ DummyCnt+ " Add mobObj name"+ mobObj.name);
        DummyObj[DummyCnt].GetComponent<IsRenderedDummy>().MobObj = mobObj;
        DummyObj[DummyCnt].transform.position = mobObj.transform.position;
        DummyObj[DummyCnt].SetActive(true);
        if (mobObj.name == "MobManIsya")
        {
            Debug.Log(mobObj.name + " transform.pos=" + mobObj.transform.position);
        }
        return DummyObj[DummyCnt];
    }

    private void Update()
    {
        if (DummyCnt == -1)
        { return; }
        if (DummyObj[UpdateCnt].activeSelf)
        {
            m_IsRenderedDummy[UpdateCnt].PositionUpdate();
        }
        // With DummyCnt at 4, slots 0 through 4 are each visited once every 5 frames. A later Add
        // with a smaller gid shrinks this range.
        UpdateCnt++;
        if (UpdateCnt > DummyCnt)
        {
            UpdateCnt = 0;
        }
    }
}
