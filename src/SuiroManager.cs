/*
 * Counts trigger entries in the order 1 to 4 or 4 to 1, and awards the Suiro mission once either
 * sequence is complete.
 */
using UnityEngine;

public class SuiroManager : MonoBehaviour
{
    public static SuiroManager Instance;

    [SerializeField] int SuiroTuka;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Each step needs the next number, so one call moves the counter at most once and an
    /// out-of-order number is ignored without a reset: 1, 3, 2 leaves it at 2. At 4 or -4 it stays
    /// put, and every later call repeats MissionClear.
    /// </summary>
    public void SuiroEnter(int num){

        if (SuiroTuka == 0 && num == 1){
            SuiroTuka++;
        }

        if (SuiroTuka == 1 && num == 2){
            SuiroTuka++;
        }

        if (SuiroTuka == 2 && num == 3){
            SuiroTuka++;
        }

        if (SuiroTuka == 3 && num == 4){
            SuiroTuka++;
        }

        if (SuiroTuka == 0 && num == 4)
        {
            SuiroTuka--;
        }
        if (SuiroTuka == -1 && num == 3)
        {
            SuiroTuka--;
        }
        if (SuiroTuka == -2 && num == 2)
        {
            SuiroTuka--;
        }
        if (SuiroTuka == -3 && num == 1)
        {
            SuiroTuka--;
        }

        if (SuiroTuka >= 4 || SuiroTuka <= -4){
            TrophyManager.Instance.MissionClear(Trophy.ID.Suiro);
        }
    }
}
