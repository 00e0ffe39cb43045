/*
 * Animator state behaviour that clears isKickAttack and isKickHit on the animator's
 * CharacterStatus when the kick state exits. This stops KickAttackHitCollider from reporting
 * further hits.
 */
using UnityEngine;
public class KickAttackStartEnd : StateMachineBehaviour
{
    private CharacterStatus m_CharacterStatus;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_CharacterStatus == null)
        {
            m_CharacterStatus = animator.transform.gameObject.GetComponent<CharacterStatus>();
        }

        m_CharacterStatus.isKickAttack = false;

        m_CharacterStatus.isKickHit = false;

        Debug.Log("KickAttackExit");
        
    }
}
