/*
 * When a character's face renderer comes into view and the character is not ragdolled, this hides
 * the AI root if its mesh is inactive. Otherwise, if the hips have drifted more than 0.5 on local
 * x or z, it calls CharaView(true) and re-enables the controller.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

[DisallowMultipleComponent]
public class IsRenderedFace : MonoBehaviour
{
	private Animator m_Animator;
	private RagdollGenerater RagdollG;
	private CharacterAI m_CharacterAI;
	private CharacterStatus m_CharacterStatus;
	private Transform GrooveTrm;
	private RigidbodyCharacterController m_RigidCC;

	private void Awake()
	{
		m_Animator = transform.GetComponentInParent<Animator>();
		if (m_Animator == null)
		{
			Debug.LogError("Animator取得失敗");
		}
		RagdollG = transform.GetComponentInParent<RagdollGenerater>();
		m_CharacterAI = transform.GetComponentInParent<CharacterAI>();
		m_CharacterStatus = transform.GetComponentInParent<CharacterStatus>();
		// The hips bone comes from the humanoid Animator, so it needs the Animator found above.
		GrooveTrm = m_Animator.GetBoneTransform(HumanBodyBones.Hips);
		m_RigidCC = transform.GetComponentInParent<RigidbodyCharacterController>();
	}
	private void OnBecameVisible()
	{
		if (!RagdollG.isRagDoll)
		{
			if (!m_CharacterAI.Mesh.activeSelf) {//AICHangeModelはIsRenderで行うとバグ
				m_CharacterAI.Root.SetActive (false);
			} else {
				float x = GrooveTrm.localPosition.x;
				float z = GrooveTrm.localPosition.z;
				// For example, hips at local x 0.7 or z -0.6 trigger this, while x 0.3 and z 0.2
				// do not.
				if (x < -0.5 || x > 0.5 || z < -0.5 || z > 0.5) {
					m_CharacterAI.CharaView (true);
					m_RigidCC.enabled = true;
				}
			}
		}
	}
	private void AnimatorOFF()
	{
		m_Animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
	}
}
