/*
 * Declares no members, so a GameObject can only carry it or not.
 */
using UnityEngine;

public class IsMyCar : MonoBehaviour
{
}
