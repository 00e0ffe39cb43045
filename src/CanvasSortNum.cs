/*
 * On Start, applies sortnum as the sorting order of this object's Canvas.
 */
using UnityEngine;

public class CanvasSortNum : MonoBehaviour
{
    [SerializeField] int sortnum = 2; // Hierarchyで必ず一番上のCanvasよりも大きな値に設定すること
    private void Start()
    {
        GetComponent<Canvas>().sortingOrder = sortnum;
    }
}
