/*
 * Runs an obstacle course inside a fixed x/z area. Update arms the course when the player
 * character enters and resets it when the character leaves, and checkpoints advance Checked until
 * the goal. Checked is -1 while reset, 0 when armed, and after that the number of checkpoints
 * passed. Each higher value lets BombON launch grenades from a wider range of points every 3
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;

public class SyogaibutuManager : MonoBehaviour
{
    [SerializeField] GameObject StartTrigger;
    [SerializeField] GameObject[] StartPoint;
    [SerializeField] GameObject[] RandomPoint;
    [SerializeField] GameObject[] Baria;
    [SerializeField] GameObject[] Jirai;
    [SerializeField] GameObject Bomb;
    [SerializeField] GameObject Segway;
    [SerializeField] GameObject[] CheckPoint;

    List<GameObject> Segways = new List<GameObject>();

    [SerializeField]
    Transform[] BombPoint;

    [SerializeField]
    public int Checked = -1;

    public bool Goaled;

    public static SyogaibutuManager Instance;

    void Awake(){
        Instance = this;
        ResetObj();
    }

    /// <summary>
    /// Turns off every barrier, mine and checkpoint; Awake calls it so the course starts hidden.
    /// </summary>
    void ResetObj(){
        for (int i = 0; i < Baria.GetLength(0); i++){
            Baria[i].SetActive(false);
        }
        for (int i = 0; i < Jirai.GetLength(0); i++){
            Jirai[i].SetActive(false);
        }
        for (int i = 0; i < CheckPoint.GetLength(0); i++){
            CheckPoint[i].SetActive(false);
        }
    }

    public void Refresh(){
        for (int i = 0; i < CheckPoint.GetLength(0); i++){
            CheckPoint[i].SetActive(false);
        }

        for (int i = 0; i < Baria.GetLength(0); i++){
            Baria[i].SetActive(true);
        }
        for (int i = 0; i < Jirai.GetLength(0); i++){
            Jirai[i].SetActive(true);
        }
        Checked = 0;

        Goaled = false;
    }

    public void Hide()
    {
        ResetObj();
        Checked = -1;
        Goaled = false;
    }

    /// <summary>
    /// StartPoint slot 0 is for the player character and students fill from slot 1, so the array
    /// from GetStudentsObj must be at least as long as StartPoint.
    /// </summary>
    public void CharacterSet(int c, int r)
    {
        GameObject[] go = StudentManager.Instance.GetStudentsObj(c, r);
        for (int i = 1; i < StartPoint.GetLength(0); i++){

            go[i].GetComponent<RigidbodyCharacterController>().TryStopAllAbilities();

            go[i].transform.SetPositionAndRotation(StartPoint[i].transform.position, StartPoint[i].transform.rotation);
            if (!go[i].activeSelf) go[i].SetActive(true);
        }

        SystemManager.Instance.m_Character.transform.transform.SetPositionAndRotation(StartPoint[0].transform.position, StartPoint[0].transform.rotation);
    }

    public void GameStart() {
        StartTrigger.SetActive(false);

        Checked = 0;
        Baria[0].SetActive(true);
        CharacterSet(2, 2);
        Baria[0].SetActive(false);
    }

    public void End()
    {
        Hide();
        this.gameObject.SetActive(false);
    }

    float bTimer;

    void Update()
    {
        var pos = SystemManager.Instance.m_Character.transform.position;
        // The area is x 15 to 232 and z 207 to 335; a position at x 10 hides an armed course.
        if (pos.x < 15f ||
            pos.x > 232f ||
            pos.z < 207f ||
            pos.z > 335f)
        {
            if (Checked >= 0)
            {
                print("Hide " +pos);
                Hide();
            }
        }
        else
        {
            if (Checked < 0)
            {
                Refresh();
            }
        }

        if (Checked > 0 && bTimer <= 0f)
        {
            BombON();
            bTimer = 3f;
        }
        else
        {
            // The timer keeps falling while Checked is 0, so the first bomb wave fires on the
            // first frame after the first checkpoint.
            bTimer -= Time.deltaTime * 1f;
        }
    }

    public void BombON()
    {
        for (int i = 0; i < BombPoint.GetLength(0); i++)
        {
            // Fires from each point i with (Checked - 1) * 2 <= i <= Checked * 6 and returns once
            // i passes the upper bound. Checked 1 gives points 0 to 6, and Checked 2 gives points
            // 2 to 12, within the length of BombPoint.
            if ((Checked - 1 )* 2<= i)
            {
                if(i > Checked * 6)
                {
                    return;
                }

                var grenade = ObjectPool.Spawn(Bomb, BombPoint[i].transform.position, Bomb.transform.localRotation);
                grenade.GetComponent<Grenade>().ApplyThrowForce(BombPoint[i].gameObject, Vector3.up, Vector3.zero);
            }
        }
    }
    public void CheckAdd()
    {
        Checked++;
        // With three checkpoints, the third pass makes Checked 3 and calls Goal instead of
        // indexing past the array.
        if (Checked >= CheckPoint.GetLength(0))
        {
            Goal();
        }
        else
        {
            CheckPoint[Checked].SetActive(true);
        }
    }

    public void SegwayRide(bool bl)
    {
        // After Refresh or GameStart no checkpoint is shown, so riding with Checked 0 reveals
        // CheckPoint[0].
        if (Checked >= 0)
        {
            CheckPoint[Checked].SetActive(bl);
        }
    }

    public void Goal()
    {
        Goaled = true;
    }
}
