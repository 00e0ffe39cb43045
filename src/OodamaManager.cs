/*
 * Runs a round inside a fixed rectangle of the map. Each frame, Update checks the player
 * character's x and z against that rectangle: it calls Refresh when the player comes inside and
 * Hide when they leave. Checked holds the shared state: -1 outside, 0 after Refresh. While Checked
 * is above zero, Update fires BombON every 3 seconds, spawning pooled grenades over a range of
 * BombPoint indices that grows with Checked. GameStart and Goal place the students and the player
 * on StartPoint entries, and Goal updates the score text.
 */
using Opsive.ThirdPersonController;
using UnityEngine;

public class OodamaManager : MonoBehaviour
{
    [SerializeField]
    GameObject StartTrigger = default;

    [SerializeField]
    GameObject OodamaObj = default;

    [SerializeField]
    int scoreA = default;

    [SerializeField]
    int scoreB = default;

    [SerializeField]
    private GameObject[] StartPoint = default;

    [SerializeField]
    private Transform[] BombPoint = default;

    [SerializeField]
    private GameObject Bomb = default;

    float bTimer = 0;

    [SerializeField]
    private GameObject[] Jirai = default;

    public static OodamaManager Instance;

    private bool Goaled;

    private void Awake()
    {
        Instance = this;
        ResetObj();
    }
    private void ResetObj()
    {
        scoreA = 0;
        scoreB = 0;

        Goaled = false;

        // -1 marks the player as outside, so Update calls Refresh on the next frame the player is
        // inside the rectangle.
        Checked = -1;
    }

    [SerializeField]
    float TimeLimit = 180f;

    [SerializeField]
    int Checked = -1;
    public void Refresh()
    {
        StartTrigger.SetActive(true);
        Checked = 0;
    }

    public void Hide()
    {
        ResetObj();
    }

    public void RestartAfterGoal()
    {
        CharacterSet(2, 2);
    }

    public void CharacterSet(int c, int r)
    {
        GameObject[] Students = StudentManager.Instance.GetStudentsObj(c, r);

        // The loop starts at 1 because StartPoint[0] is the player's spot, set after the loop.
        // Students must have at least as many entries as StartPoint, and Students[0] is never
        // moved.
        for (int i = 1; i < StartPoint.GetLength(0); i++)
        {
            Students[i].GetComponent<RigidbodyCharacterController>().TryStopAllAbilities();

            Students[i].transform.SetPositionAndRotation(StartPoint[i].transform.position, StartPoint[i].transform.rotation);

            if (!Students[i].activeSelf)
            {
                Students[i].SetActive(true);
            }
        }

        SystemManager.Instance.m_Character.transform.transform
            .SetPositionAndRotation(StartPoint[0].transform.position, StartPoint[0].transform.rotation);
    }


    public void GameStart()
    {
        StartTrigger.SetActive(false);

        CharacterSet(2, 2);

        SystemManager.Instance.m_CanvasScore.SetActive(true);

    }

    public void End()
    {
        Hide();

        gameObject.SetActive(false);
    }

    void Update()
    {
        TimeLimit -= Time.deltaTime;

        Vector3 pos = SystemManager.Instance.m_Character.transform.position;
        // In bounds means 15 ≤ x ≤ 232 and 207 ≤ z ≤ 335; any position outside that range counts
        // as having left.
        if (pos.x < 15 || pos.x > 232 || pos.z < 207 || pos.z > 335)
        {
            if (Checked >= 0)
            {
                Debug.Log("Hide " + pos);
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

        // While Checked is 0 or below, bTimer keeps counting down past zero, so the first wave
        // fires on the first frame Checked turns positive, then every 3 seconds.
        if (Checked > 0 && bTimer <= 0)
        {
            BombON();
            bTimer = 3f;
        }
        else
        {
            bTimer -= Time.deltaTime * 1;
        }
    }

    public void BombON()
    {
        for (int i = 0; i < BombPoint.GetLength(0); i++)
        {
            // The spawned range runs from (Checked - 1) * 2 up to Checked * 6 inclusive. Checked 1
            // uses indices 0 to 6, and Checked 2 uses 2 to 12, limited by the length of BombPoint.
            if ((Checked - 1) * 2 <= i)
            {
                if (i > Checked * 6) { return; }

                ObjectPool.Spawn(Bomb, BombPoint[i].transform.position, Bomb.transform.localRotation).GetComponent<Grenade>().ApplyThrowForce(BombPoint[i].gameObject, Vector3.up, Vector3.zero);
                //スポーン
            }
        }
    }

    public void Goal(int AB)
    {
        // Goaled is cleared only by ResetObj, so later goals are ignored until Hide runs, even
        // though RestartAfterGoal has already repositioned everyone.
        if (Goaled) { return; }

        // Any other AB value scores nothing but still sets Goaled and restarts the positions.
        if (AB == 0) { scoreA++; }
        if (AB == 1) { scoreB++; }

        SystemManager.Instance.m_CanvasScoreText.text = scoreA + " - " + scoreB;

        Goaled = true;

        RestartAfterGoal();
    }
}
