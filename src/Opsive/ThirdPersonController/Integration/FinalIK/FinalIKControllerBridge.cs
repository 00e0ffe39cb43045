/*
 * Drives the FinalIK aim, look-at and full-body solvers by hand from the controller's shared
 * state, rather than letting those IK components run by themselves. Start points each solver that
 * is present at one target object that it creates. It also disables AimIK and FullBodyBipedIK, so
 * that Update can call their solvers explicitly. FixedUpdate sets a flag that Update consumes, so
 * IK only runs on frames that follow at least one physics step. While the character aims with an
 * item, the aim solver turns the item toward the look position, and the hand effectors pin both
 * hands at their pre-aim offset. OnPostFBIK then restores the off hand's rotation relative to the
 * dominant hand, which OnPrimaryItemChange chooses.
 */
using UnityEngine;
using System;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Input;
using RootMotion.FinalIK;

namespace Opsive.ThirdPersonController.Integration.FinalIK
{
    /// <summary>
    /// Acts as a bridge between the FinalIK package and the third person controller.
    /// </summary>
    public class FinalIKControllerBridge :   MonoBehaviour
    {
        /// <summary>
        /// Start passes this component to SharedManager.InitializeSharedFields for the character
        /// and, when independent look is off, for the camera too. Among these members, Update
        /// null-checks only m_TargetLookPosition.
        /// </summary>
        private SharedMethod<Vector3> m_TargetLookPosition;
        private SharedMethod<int, bool> m_CanUseIK;
        private SharedMethod<bool> m_CanUseItem;
        private SharedProperty<Item> m_CurrentPrimaryItem;
        private SharedMethod<bool> m_IndependentLook;

        /// <summary>
        /// Rotation of the non-dominant hand in the dominant hand's frame. It is captured in each
        /// aiming Update before the solvers move the arms, and reapplied in OnPostFBIK.
        /// </summary>
        private Quaternion m_NonDominantRelativeRotation;
        /// <summary>
        /// Set by FixedUpdate and cleared by Update, so IK runs only after at least one physics
        /// step since the last IK pass. Several fixed steps in one frame still give a single pass.
        /// </summary>
        private bool m_FixedFrame;
        /// <summary>
        /// 0 means left and 1 means right, as assigned in OnPrimaryItemChange; -1 means no item is
        /// held.
        /// </summary>
        private int m_DominantHandIndex = -1;
        private int m_NonDominantHandIndex = -1;
        private Transform m_LeftHand, m_RightHand;
        private IKEffector m_LeftHandEffector, m_RightHandEffector;
        private Transform m_DominantHand, m_NonDominantHand;
        private IKEffector m_DominantHandEffector, m_NonDominantHandEffector;

        private GameObject m_GameObject;
        private RigidbodyCharacterController m_Controller;
        private AimIK m_AimIK;
        private LookAtIK m_LookAtIK;
        private FullBodyBipedIK m_FullBodyBipedIK;
        private Transform m_Target;

        /// <summary>
        /// Caches the component references.
        /// </summary>
        private void Awake()
        {
            m_GameObject = gameObject;

            m_Controller = GetComponent<RigidbodyCharacterController>();
            m_AimIK = GetComponent<AimIK>();
            m_LookAtIK = GetComponent<LookAtIK>();
            m_FullBodyBipedIK = GetComponent<FullBodyBipedIK>();

            // OnPrimaryItemChange compares these bone transforms with an item's HandTransform to
            // tell which hand holds it.
            var animator = GetComponent<Animator>();
            m_LeftHand = animator.GetBoneTransform(HumanBodyBones.LeftHand);
            m_RightHand = animator.GetBoneTransform(HumanBodyBones.RightHand);

            // The effectors exist only with a FullBodyBipedIK. Without one they stay null, which
            // Update and OnPostFBIK guard against through m_NonDominantHandEffector.
            if (m_FullBodyBipedIK != null)
            {
                m_LeftHandEffector = m_FullBodyBipedIK.solver.leftHandEffector;
                m_RightHandEffector = m_FullBodyBipedIK.solver.rightHandEffector;
            }
        }

        /// <summary>
        /// Registers for any events.
        /// </summary>
        private void OnEnable()
        {
            // OnDeath disables this component, so OnDisable removes the OnDeath listener. After
            // respawn, enabling the component runs this method again and adds it back.
            EventHandler.RegisterEvent(m_GameObject, "OnDeath", OnDeath);
            EventHandler.RegisterEvent<Item>(m_GameObject, "OnInventoryPrimaryItemChange", OnPrimaryItemChange);
        }

        /// <summary>
        /// Removes the event listeners.
        /// </summary>
        private void OnDisable()
        {
            EventHandler.UnregisterEvent(m_GameObject, "OnDeath", OnDeath);
        }

        /// <summary>
        /// Initializes the default values.
        /// </summary>
        private void Start()
        {
            // Cache the shared fields.
            SharedManager.InitializeSharedFields(gameObject, this);
            // m_IndependentLook is invoked right after the first initialization, so it must be
            // bound from the character. Only when it returns false is a second pass made against
            // the camera object found by Utility.FindCamera.
            if (!m_IndependentLook.Invoke())
            {
                SharedManager.InitializeSharedFields(Utility.FindCamera(m_GameObject).gameObject, this);
            }

            // Initialize the IK.
            m_Target = new GameObject(gameObject.name + " Target").transform;
            if (m_AimIK != null)
            {
                m_AimIK.solver.target = m_Target;
                // With the component disabled, the aim solver runs only when Update calls it after
                // setting the item as the aimed transform.
                m_AimIK.enabled = false;
            }
            if (m_LookAtIK != null)
            {
                m_LookAtIK.solver.target = m_Target;
            }

            if (m_FullBodyBipedIK != null)
            {
                // OnPostFBIK is hooked to the full-body solver's post-update. The component is
                // disabled so that this solve happens only through the explicit call at the end of
                // Update.
                m_FullBodyBipedIK.solver.OnPostUpdate += OnPostFBIK;
                m_FullBodyBipedIK.enabled = false;
            }
        }

        /// <summary>
        /// Marks that a fixed frame has run so the IK is updated in the next Update.
        /// </summary>
        private void FixedUpdate()
        {
            m_FixedFrame = true;
        }

        /// <summary>
        /// Updates the aim IK.
        /// </summary>
        private void Update()
        {
            // While no hand is set, the fixed-frame flag stays set, so the first frame after an
            // item is equipped runs IK at once.
            if (!m_FixedFrame || m_DominantHand == null)
            {
                return;
            }
            m_FixedFrame = false;

            // IK needs all four conditions: the controller aiming, m_CanUseIK accepting the
            // argument 1, m_CanUseItem passing, and an item being held.
            var primaryItem = m_CurrentPrimaryItem.Get();
            // The item must be aiming down the sights to use the IK.
            var useIK = m_Controller.Aiming && m_CanUseIK.Invoke(1) && m_CanUseItem.Invoke() && primaryItem != null;

            if (m_TargetLookPosition != null)
            {
                // Aim at the destination position. The Dominant hand should stay where it is.
                m_Target.position = m_TargetLookPosition.Invoke();
                if (useIK)
                {
                    // The off hand's offset is stored in the dominant hand's local frame before
                    // the aim solver turns the arm. Re-expressed in world space afterwards, it
                    // keeps the grip: an off hand 0.3 along the dominant hand's local forward
                    // stays 0.3 along that turned axis.
                    var dominantHandPositionRelativeToNonDominant = m_DominantHand.InverseTransformDirection(m_NonDominantHand.position - m_DominantHand.position);
                    m_NonDominantRelativeRotation = Quaternion.Inverse(m_DominantHand.rotation) * m_NonDominantHand.rotation;
                    if (m_AimIK != null)
                    {
                        // The item's own transform is aimed, reassigned every pass so that a
                        // swapped item is used at once.
                        m_AimIK.solver.transform = primaryItem.transform;
                        m_AimIK.solver.Update();
                        // Without a full-body solver nothing remains to do, since the final solver
                        // update also needs FullBodyBipedIK.
                        if (m_FullBodyBipedIK == null)
                        {
                            return;
                        }
                        // Both effectors are pinned with full weight: the dominant hand where it
                        // now is, and the off hand at the stored offset from it.
                        m_NonDominantHandEffector.position = m_DominantHand.position + m_DominantHand.TransformDirection(dominantHandPositionRelativeToNonDominant);
                        m_NonDominantHandEffector.positionWeight = 1;
                        m_DominantHandEffector.position = m_DominantHand.position;
                        m_DominantHandEffector.positionWeight = 1;

                        // Index 0 selects the left arm chain and anything else the right. A
                        // rotation weight of 1 keeps the dominant hand's rotation as the aim
                        // solver left it.
                        m_FullBodyBipedIK.solver.GetLimbMapping(m_DominantHandIndex == 0 ? FullBodyBipedChain.LeftArm : FullBodyBipedChain.RightArm).maintainRotationWeight = 1;
                    }
                }
                else if (m_NonDominantHandEffector != null)
                {
                    // Reset the position to its original position. 
                    m_NonDominantHandEffector.positionWeight = 0;
                    // Zero weights release both hands. OnPostFBIK reads the off-hand weight, so it
                    // stops overriding the rotation from here on.
                    m_DominantHandEffector.positionWeight = 0;
                }
            }

            if (m_FullBodyBipedIK != null)
            {
                // This solve runs whenever an item is held and a fixed step has passed, even when
                // not aiming, and the OnPostUpdate hook from Start follows it.
                m_FullBodyBipedIK.solver.Update();
            }
        }

        /// <summary>
        /// Fires after the FullBodyBipedIK has solved.
        /// </summary>
        private void OnPostFBIK()
        {
            // A zero off-hand weight means the hands are not pinned, so the rotation left by
            // animation and the solver is kept.
            if (m_DominantHand == null || m_NonDominantHandEffector == null || m_NonDominantHandEffector.positionWeight == 0)
            {
                return;
            }

            // Uses the rotation captured on the last aiming update while the hands are pinned.
            m_NonDominantHand.rotation = m_DominantHand.rotation * m_NonDominantRelativeRotation;
        }

        /// <summary>
        /// The primary item has been changed.
        /// </summary>
        /// <param name="item">The equipped item.</param>
        private void OnPrimaryItemChange(Item item)
        {
            if (item != null)
            {
                var equippedItem = item.HandTransform;
                // Any hand transform other than the left bone counts as the right hand. For
                // example, an item held in the right bone gives dominant 1 and non-dominant 0, so
                // the left hand and left effector become the off hand.
                m_DominantHandIndex = equippedItem.Equals(m_LeftHand) ? 0 : 1;
                m_NonDominantHandIndex = m_DominantHandIndex == 0 ? 1 : 0;
                m_DominantHand = equippedItem;
                m_NonDominantHand = m_DominantHandIndex == 1 ? m_LeftHand : m_RightHand;
                m_DominantHandEffector = m_DominantHandIndex == 0 ? m_LeftHandEffector : m_RightHandEffector;
                m_NonDominantHandEffector = m_NonDominantHandIndex == 0 ? m_LeftHandEffector : m_RightHandEffector;
            }
            else
            {
                // With the hands cleared, Update and OnPostFBIK both return early. The effector
                // references keep their last values.
                m_DominantHandIndex = m_NonDominantHandIndex = -1;
                m_DominantHand = m_NonDominantHand = null;
            }
        }

        /// <summary>
        /// The Character has died.
        /// </summary>
        private void OnDeath()
        {
            // Disabling the component stops FixedUpdate and Update, so no solver runs while the
            // character is dead.
            enabled = false;

            // The OnRespawn listener exists only while the character is dead and removes itself
            // once it fires, so it runs once per death.
            EventHandler.RegisterEvent(m_GameObject, "OnRespawn", OnRespawn);
        }

        /// <summary>
        /// The character has respawned.
        /// </summary>
        private void OnRespawn()
        {
            enabled = true;

            EventHandler.UnregisterEvent(m_GameObject, "OnRespawn", OnRespawn);
        }
    }
}
