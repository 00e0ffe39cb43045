/*
 * Declares an empty Unity component that adds no behaviour when attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonONOFF : MonoBehaviour
{
}
