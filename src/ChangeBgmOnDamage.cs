using UnityEngine;

public class ChangeBgmOnDamage : MonoBehaviour
{
    public SystemManager.BGM_MainID BgmID;
}
