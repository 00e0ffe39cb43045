/*
 * Turns int switches into ride state. AttackSwitch passes true for 1 and false for any other value
 * to the CarAttack found among this object's children. NoribaClose sets NoribaA's ON bool to true
 * for 1 and false for 0, and ignores other values.
 */
using UnityEngine;

public class YuenchiFreeFallNoribaMove : MonoBehaviour
{

    CarAttack m_CarAttack;
    public Animator NoribaA;

     void Awake()
    {
        m_CarAttack = GetComponentInChildren<CarAttack>();
    }
    public void AttackSwitch(int bl)
    {
        bool bl2 = false;
        if (bl==1)
        {
            bl2 = true;
        }
        // The same flag is given as both arguments.
        m_CarAttack.AttackSwitch(bl2, bl2);
    }

    public void NoribaClose(int bl)
    {
        if (bl == 1)
        {
            NoribaA.SetBool("ON", true);
        }
        else
        {
            if (bl == 0)
            {
                NoribaA.SetBool("ON", false);
            }
        }
    }
}
