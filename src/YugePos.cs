using UnityEngine;

/// <summary>
/// Marks where the steam of a hot prop rises (DeskObjManager attaches the particle here).
/// </summary>
public class YugePos : MonoBehaviour
{
}
