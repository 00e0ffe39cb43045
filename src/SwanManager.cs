/*
 * Activates the swan objects one at a time, and hides the ones nobody is sitting on.
 */
using Opsive.ThirdPersonController;
using System.Collections;
using UnityEngine;

public class SwanManager : MonoBehaviour
{
    public static SwanManager Instance;

    [SerializeField]
    GameObject[] SwanS;

    void Awake()
    {
        Instance = this;
    }

    public void SwanShow()
    {
        // The last swan is the marker: if it is already active, the set counts as shown.
        if (!SwanS[SwanS.GetLength(0) - 1].activeSelf)
        {
            StartCoroutine(SwanShowBegin());
        }
    }

    IEnumerator SwanShowBegin()
    {
        for (int i = 0; i < SwanS.GetLength(0); i++)
        {
            if(!SwanS[i].activeSelf)SwanS[i].SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void SwanHide()
    {
        // The first swan marks whether the set is shown. Every swan needs a SitObject, and
        // occupied swans stay active.
        if (SwanS[0].activeSelf)
        {
            for (int i = 0; i < SwanS.GetLength(0); i++)
            {
                if (SwanS[i].activeSelf && SwanS[i].GetComponent<SitObject>().isSitting() == false)
                {
                    SwanS[i].SetActive(false);
                }
            }
        }
    }
}
