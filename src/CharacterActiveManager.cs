/*
 * Switches on the assigned characters one per frame, in array order, starting from the first
 * Update, and then disables itself after the last one.
 */
using UnityEngine;

public class CharacterActiveManager : MonoBehaviour
{
    [SerializeField]
    GameObject[]    ActiveCharacters = null;

    int             Cnt = 0;
    int             Max = 0;

    void Awake()
    {
        Max = ActiveCharacters.GetLength(0);
        if(ActiveCharacters == null || Max <= 0)
        {
            enabled = false;
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {
        ActiveCharacters[Cnt].SetActive(true);
        Cnt++;
        if(Max <= Cnt)
            enabled = false;
    }
}
