/*
 * Registers the joystick canvas as Instance on Awake, then hides it.
 */
using UnityEngine;

public class CanvasJoystickManager : MonoBehaviour
{
    public static CanvasJoystickManager Instance;

    private void Awake()
    {
        Instance = this;

        this.gameObject.SetActive(false);
    }
}
