// Stand-in for the RaycastWheelSimple wheel script found by the game's PlayerCar; plain.
using UnityEngine;

public class RaycastWheelSimple : MonoBehaviour
{
}
