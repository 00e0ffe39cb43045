/*
 * On Awake, writes Like, narrowed to short, into the sibling CharacterStatus's Likability entry at
 * TargetID.
 */
using UnityEngine;

public class LikeSet : MonoBehaviour
{
    [SerializeField]
    private int TargetID;
    [SerializeField]
    private int Like;

    void Awake()
    {

        GetComponent<CharacterStatus>().Likability[TargetID] = (short)Like;


    }
}
