using UnityEngine;

/// <summary>
/// The fuse times are private, so DangerTime 7 and BombTime 10 cannot be changed from the
/// Inspector.
/// </summary>
public class BombTimer : MonoBehaviour
{
    private float DangerTime=7f;
    private float BombTime = 10f;
    private float Timer=0f;
    [SerializeField]
    private GameObject Nawa;
    [SerializeField]
    private GameObject Body;
    private float size = 1f;
    private float ScaleMax=1.2f;
    private bool sclF;
    private int ScaleLoopCnt;


    // Awake is called when the script instance is being loaded.
    void Awake()
    {

    }

    void Update()
    {
    }
}
