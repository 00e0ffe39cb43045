using UnityEngine;

/// <summary>
/// Has no behaviour; the warping is done by WarpObjOnVisibleDummy.
/// </summary>
public class WarpObjOnVisible : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
    }

}
