/*
 * Keeps the first and last positions of each move-point chain, cached in Start, and answers route
 * queries by collecting the chain that starts at a begin position through the first chain ending
 * at an end position. Awake publishes the instance statically, and SearchWayPoint needs Start to
 * have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AI_MovePointManager : MonoBehaviour
{
    [Serializable]
    public class Kyodan
    {
        public Transform[] trm;
    }

    /// <summary>
    /// [*][0]=BeginPoint
    /// [*][1]=EndPoint
    /// </summary>
    Vector3[][] Pointlink;
    [SerializeField]
    MovePoints[] m_movePoints;
    int layerMask;
    int cnt;
    int pi;
    public Transform[] RunawayPoint;
    public Kyodan[] KyodanPosC;
    public Kyodan[] KyodanPosL;
    public Kyodan[] KyodanPosR;
    public Kyodan[] KyodanPosRotate;
    public static AI_MovePointManager Instance;
    void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        layerMask = LayerMask.GetMask("MovePoint");
        // Each chain must hold at least one transform, since both its first and last entries are
        // read.
        Pointlink = new Vector3[m_movePoints.GetLength(0)][];
        for (int i = 0; i < m_movePoints.GetLength(0); i++)
        {
            Transform[] trm = m_movePoints[i].MovePoint;

            Pointlink[i] = new Vector3[2];
            Pointlink[i][0] = trm[0].position;
            Pointlink[i][1] = trm[(trm.GetLength(0)) - 1].position;

        }
    }
    public List<Transform[]> SearchWayPoint(Vector3 BeginPoint, Vector3 EndPoint)
    {
        bool fl = false;

        List<Transform[]> trm = new List<Transform[]>();
        for (int i = 0; i < Pointlink.GetLength(0); i++)
        {
            // Only the first chain starting at BeginPoint is added; later matches are skipped.
            if (!fl && Pointlink[i][0] == BeginPoint)
            {
                fl = true;

                trm.Add(m_movePoints[i].MovePoint);

            }


            // Example: chains A (p to q) and B (q to r), query p to r, return [A, B]; chains are
            // not checked to connect.
            if (EndPoint == Pointlink[i][1])
            {

                if (!trm.Contains(m_movePoints[i].MovePoint))
                    trm.Add(m_movePoints[i].MovePoint);

                return trm;
            }
        }


        // With no end match this is the begin chain alone, or empty.
        return trm;
    }
}
