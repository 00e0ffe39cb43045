/*
 * Overhead map view. Show(true) hides the control canvas, moves the camera 100 units above the
 * player character and places markers over the entries of SystemManager's BattleObj and LoverObj
 * lists for the current m_CharaNum. Marker objects are kept in two pooled lists that are grown or
 * trimmed on each show to match those counts. Awake sets the static Instance and starts hidden.
 * Show(false) hides the map, restores the control canvas and sets Time.timeScale back to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun; 


public class MapCamera : MonoBehaviour
{
    public static MapCamera Instance;

    [SerializeField]
    private GameObject MarkEnemy;
    [SerializeField]
    private GameObject MarkGreen;
    [SerializeField]
    private GameObject MarkHeart;
    [SerializeField]
    private Transform MarkParent; 
    [SerializeField]
    private GameObject MapCanvas;


    List<GameObject> MarkEnemys = new List<GameObject>();
    List<GameObject> MarkLovers = new List<GameObject>();
    /// <summary>
    /// MakeMax is shared by both marker builders and holds the count from whichever ran last.
    /// </summary>
    int MakeMax; int Frame;

    private void Awake()
    {
        Instance = this; 
        gameObject.SetActive(false);
        MapCanvas.SetActive(false);
    }
    public void Show(bool bl)
    {
        SystemManager.Instance.SousaCanvasActive(!bl);
        gameObject.SetActive(bl);
        MapCanvas.SetActive(bl);

        if (bl)
        {
            // The refresh order matters: the camera is placed first, then enemy markers, then
            // lover markers, each reading SystemManager state at the moment of showing.
            SystemManager.Instance.BattleCheckBGM();
            CameraPosRefresh();
            EnemyPosMake();
            LoverPosMake();
            Frame = 0;
        }
        else
        {
            Time.timeScale = 1; 
        }


    }
    public void CameraPosRefresh()
    {
        transform.position = SystemManager.Instance.m_Character.transform.position  + new Vector3(0, 100, 0);
        // The green marker sits 90 units above the player with the player's rotation, just under
        // the camera at 100.
        MarkGreen.transform.SetPositionAndRotation(SystemManager.Instance.m_Character.transform.position + new Vector3(0, 90, 0),
           SystemManager.Instance.m_Character.transform.rotation);
        

    }

    public void EnemyPosMake()
    {
        int _charanum = SystemManager.Instance.m_CharaNum;
        int num = SystemManager.Instance.BattleObj[_charanum].List.Count;
        MakeMax = num;

        // The pool only grows by the shortfall. For example, 5 enemies and 3 existing markers
        // instantiate 2 more under MarkParent.
        if (MarkEnemys.Count < MakeMax)
        {
            int makeCount = MakeMax - MarkEnemys.Count;
            for (int i = 0; i < makeCount; i++)
            {
                MarkEnemys.Add(Instantiate(MarkEnemy, MarkParent));

            }
        }
 
        // Markers past MakeMax are destroyed, and decrementing i after RemoveAt keeps the index on
        // the element that shifted down. For example, 2 enemies and 4 markers remove indices 2 and
        // then 2 again, leaving 2 markers.
        for (int i = 0; i < MarkEnemys.Count; i++)
        {
            if (MakeMax <= i)
            {
                Destroy(MarkEnemys[i]);
                MarkEnemys.RemoveAt(i);
                i--;
            }

            else
            {
                // Each kept marker floats 50 units above its enemy and is turned 180° about Y.
                MarkEnemys[i].transform.position = SystemManager.Instance.BattleObj[_charanum].List[i].transform.position + new Vector3(0, 50, 0);
                MarkEnemys[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

            }
        }
    }

    public void LoverPosMake()
    {
        int num2 = 0;

        int num = SystemManager.Instance.LoverObj[SystemManager.Instance.m_CharaNum].List.Count;
        MakeMax = num;

        if (MarkLovers.Count < MakeMax)
        {
            int makeCount = MakeMax - MarkLovers.Count;
            for (int i = 0; i < makeCount; i++)
            {
                MarkLovers.Add(Instantiate(MarkHeart, MarkParent));

            }
        }

        for (int i = 0; i < MarkLovers.Count; i++)
        {
            if (MakeMax <= i)
            {
                Destroy(MarkLovers[i]);
                MarkLovers.RemoveAt(i);
                i--;
            }

            else
            {
                // num2 only increases in this branch, so it always equals i here and picks the
                // matching LoverObj entry.
                MarkLovers[i].transform.position = SystemManager.Instance.LoverObj[SystemManager.Instance.m_CharaNum].List[num2].transform.position + new Vector3(0, 50, 0);
                MarkLovers[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                num2++;
            }
        }

    }

}
