/*
 * Holds a character part's renderers, materials, accessory objects and starting colours.
 * SetStartColor copies each StartColor[i] onto m_mate[i], so m_mate needs at least as many
 * entries. When the first material's name contains "Sentai", it also logs a message.
 */
using UnityEngine;

public class MaterialChangeColorInfo : MonoBehaviour
{
    public int[] eleA;

    public Renderer[] m_render;
    public Material[] m_mate;

    public int[] eleB;

    public GameObject HairAcce;
    public GameObject Mask;

    public GameObject BodyAcce;

    public Color[] StartColor;
    public int[] StartColorNum;


     public Vector2[] Offsets;


    public void SetStartColor()
    {
        if (StartColor != null && StartColor.GetLength(0)>0)
        {
            for (int i = 0; i < StartColor.GetLength(0); i++)
            {
                m_mate[i].color = StartColor[i];
            }

            if (m_mate[0].name.IndexOf("Sentai") >= 0)
            {
                Debug.Log(this.name + " MateName=" + m_mate[0].name + "SetStartColor() Materilalに初期色を設定");

            }
        }
    }

}
