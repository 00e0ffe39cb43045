using Opsive.ThirdPersonController;
using UnityEngine;

public class ChairSelect : MonoBehaviour
{
    public SitObject ClubChair;
}
