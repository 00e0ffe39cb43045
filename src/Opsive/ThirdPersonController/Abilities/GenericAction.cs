/*
 * Plays a one-off upper-body or full-body animation for a character action such as eating,
 * drinking, using a PC, playing piano, sleeping, exercising or reading, and applies that action's
 * side effects. The caller sets type and DisableObject first. CanStartAbility then turns the type
 * into base and upper-layer state names, and GetDestinationState hands those names to the animator
 * monitor. AbilityStarted heals, trains stats, starts sounds and hides or disarms the prop.
 * AbilityStopped undoes those effects, destroys a consumed prop and clears type, state names and
 * prop so the next action starts from scratch.
 */
namespace Opsive.ThirdPersonController.Abilities
{
    using Opsive.ThirdPersonController;
    using UnityEngine;
    using UnityEngine.UI;
    /// <summary>
    /// A Generic Action will play an animation.
    /// </summary>
    public class GenericAction : Ability
    {
        /// <summary>
        /// The GenericAction Type
        /// </summary>
        public enum Type
        {
            None = 0, // No ability is in use
            PC = 1, // PC
            Eat = 2, // Eat
            Drink = 3, // Drink
            Write = 4, // Write
            EatSushi = 5, // EatSushi
            Piano02 = 6, // Piano02
            Sleep = 7, // Sleep
            Danberu = 8, // Danberu
            ReadBook = 9, // ReadBook
            EatHand = 10, // Eat with Hand
            EatKnifeFork = 11, // Eat with KnifeFork
            EatFork = 12, // Eat with Fork
            EatSpoon = 13, // Eat with Spoon
            EatHasi = 14, // Eat with Hasi
            DrinkCup = 15, // Drink with Cup
            Squat = 16, // squat
        }
        /// <summary>
        /// Chooses the animation states in CanStartAbility and the side effects in AbilityStarted
        /// and ChangeIndicator; AbilityStopped resets it to None, so it must be set again before
        /// every start or CanStartAbility refuses.
        /// </summary>
        public Type type;
        public bool StopOnSitEnd;

        /// <summary>
        /// The state-name fields below are overwritten by CanStartAbility for every listed type, so
        /// values set in the inspector only last until the first start attempt.
        /// </summary>
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("Should the ability be stopped after the animation state has finished?")]
        protected bool m_StopOnStateComplete = true;
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("The name of the base state. An empty value indicates the layer is not used")]
        protected string m_BaseStateName;
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("The name of the upper body state. An empty value indicates the layer is not used")]
        protected string m_UpperBodyStateName;
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("If Stop on State Complete is enabled, which layer should be used to determine if the state is complete?")]
        protected int m_StopOnStateCompleteLayer;
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("Can the item be equipped?")]
        protected bool m_CanHaveItemEquipped = true;
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("Can the item be interacted with?")]
        protected bool m_CanInteractItem = true;
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("Should IK be used on the lower body layer?")]
        protected bool m_UseLowerBodyIK = true;
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("Should IK be used on the upper body layer?")]
        protected bool m_UseUpperBodyIK = true;
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("The height adjustment of the collider")]
        protected float m_ColliderHeightAdjustment;
        /// <summary>
        /// Optional prompt object; Awake takes its child Text into m_text, and ChangeIndicator
        /// shows or hides it.
        /// </summary>
        [UnityEngine.SerializeField]
        public UnityEngine.GameObject m_TextIndicator;
        public UnityEngine.UI.Text m_text;
        /// <summary>
        /// CanStartAbility refuses while this component reports IsActive, so the two animation
        /// systems do not run at once.
        /// </summary>
        private GenericAnime m_GenericAnime;
        /// <summary>
        /// The prop the action uses. At start it is either hidden at once or, when
        /// ObjectDeleteOnEnd is set, kept visible with its collider off and destroyed at stop. It
        /// is set to null after every stop. The eating and drinking types read components from it
        /// without a null check, so it must be assigned for them.
        /// </summary>
        public UnityEngine.GameObject DisableObject;
        /// <summary>
        /// Cleared at the start of every AbilityStarted call; only the spoon, fork, knife-and-fork,
        /// hand and covered-drink branches set it again.
        /// </summary>
        public bool ObjectDeleteOnEnd;
        /// <summary>
        /// When set, starting the action also starts the Sit ability, if that component has a seat
        /// assigned, and turns on StopOnMove.
        /// </summary>
        public bool Sit;
        /// <summary>
        /// Checked in Move. This class sets it to true in several branches but never sets it back
        /// to false, so once on it stays on for later actions.
        /// </summary>
        public bool StopOnMove;

        /// <summary>
        /// Per-stat session counters used by the dumbbell, squat and reading branches of
        /// AbilityStarted. Health is drained only once a counter exceeds 7, and the stat gain
        /// shrinks as it grows. ResetTired puts all three back to 5.
        /// </summary>
        public int LifeArmCnt = 5;
        public int LifeLegCnt = 5;
        public int LifeInteliCnt = 5;
        public UnityEngine.Transform SitTrmBoy;
        public UnityEngine.Transform SitTrmGirl;
        public UnityEngine.Transform SitTrmChild;
        public UnityEngine.Transform SitTrmCat;
        private CharacterStatus m_CharacterStatus;

        /// <summary>
        /// Cache the component references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // CharacterStatus and GenericAnime are fetched from the same GameObject;
            // CanStartAbility and AbilityStarted use them without null checks.
            m_CharacterStatus = this.GetComponent<CharacterStatus>();
            m_GenericAnime = this.GetComponent<GenericAnime>();
            if (m_TextIndicator != null)
            {
                // m_text is found only when an indicator object exists, yet ChangeIndicator(true)
                // writes to it for most types, so those types need an indicator with a child Text.
                m_text = m_TextIndicator.GetComponentInChildren<Text>();
            }
        }

        /// <summary>
        /// Can the ability be started?
        /// </summary>
        /// <returns>True if the ability con be started.</returns>
        public override bool CanStartAbility()
        {
            // Besides answering, this method has a side effect: it picks the state names that
            // GetDestinationState later reports, so it must run before the ability starts.
            if (!enabled || m_GenericAnime.IsActive)
            {
                return false;
            }
            switch (type)
            {
                // An empty base name means the base layer is left alone. Only Sleep and Squat
                // drive both layers.
                case Type.None: return false;
                case Type.PC:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "pc01";
                    break;
                case Type.EatSushi:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "Eat";
                    break;
                case Type.Eat:
                // Hand, spoon and fork eating share the plain eat animation; only knife-and-fork
                // uses a different one.
                case Type.EatHand:
                case Type.EatSpoon:
                case Type.EatFork:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "eat01";
                    break;
                case Type.EatKnifeFork:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "eat02";
                    break;
                case Type.Drink:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "drink 03";
                    break;
                case Type.DrinkCup:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "drink 04";
                    break;
                case Type.Piano02:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "piano02";
                    break;
                case Type.Sleep:
                    m_BaseStateName = "bed_01";
                    m_UpperBodyStateName = "bed_01";
                    break;
                case Type.Danberu:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "danbel";
                    break;
                case Type.ReadBook:
                    m_BaseStateName = string.Empty;
                    m_UpperBodyStateName = "ReadBook";
                    break;
                case Type.Squat:
                    m_BaseStateName = "squat_otoko";
                    m_UpperBodyStateName = "squat_otoko";
                    break;

            }
            // Types with no case here, such as EatHasi, keep whatever state names are already
            // stored and still return true.
            return true;
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            // The animator may have been switched off for an off-screen character by
            // AbilityStopped, so it is switched back on before animating.
            if (!m_Animator.enabled)
            {
                m_Animator.enabled = true;
            }
            if (Sit)
            {
                StopOnMove = true;
                var master = this.GetComponent<Sit>();
                if (master.m_SitObject != null)
                {
                    this.GetComponent<Sit>().StartAbility();
                }
            }
            // Halts the character so the action plays in place; Move then decides whether later
            // input cancels it.
            m_Controller.StopMovement();

            // Cleared before the type branches so a value left over from an earlier action cannot
            // make this one's prop get destroyed.
            ObjectDeleteOnEnd = false;
            if (type == Type.Eat || type == Type.EatSpoon || type == Type.EatFork || type == Type.EatKnifeFork || type == Type.EatHand || type == Type.Drink || type == Type.DrinkCup)
            {
                // Every eating and drinking type except EatSushi and EatHasi heals by the prop's
                // Recovery value. Types Eat, Drink and DrinkCup do this even though Eat leaves
                // ObjectDeleteOnEnd false, so its prop is simply hidden.
                if (DisableObject.GetComponent<ItemSub>() != null)
                {
                    m_CharacterStatus.GetComponent<Health>().Heal(DisableObject.GetComponent<ItemSub>().Recovery);
                }
            }
            if (type == Type.EatSpoon)
            {
                StopOnMove = true;
                this.GetComponent<CharacterAI>().EatSpoonStart(false);
                ObjectDeleteOnEnd = true;
            }
            if (type == Type.EatFork)
            {
                StopOnMove = true;
                this.GetComponent<CharacterAI>().EatForkStart(false);
                ObjectDeleteOnEnd = true;
            }
            if (type == Type.EatKnifeFork)
            {
                StopOnMove = true;
                this.GetComponent<CharacterAI>().EatKnifeForkStart(false);
                ObjectDeleteOnEnd = true;
            }
            if (type == Type.EatHand)
            {
                StopOnMove = true;
                ObjectDeleteOnEnd = true;
            }
            if (type == Type.Drink || type == Type.DrinkCup)
            {
                StopOnMove = true;
                // A drink prop is consumed only when it has a cover object. After RemoveNoneCover
                // it stays visible during the animation and is destroyed at stop; an uncovered
                // drink falls through to being hidden right away.
                this.GetComponent<CharacterAI>().Drink1Start(DeskObjManager.Instance.GetObjType(DisableObject), false);
                var drink = DisableObject.GetComponent<ItemSub>();
                if (drink != null && drink.CoverObj != null)
                {
                    drink.RemoveNoneCover();
                    ObjectDeleteOnEnd = true;
                }
            }
            // From here the branches key off the state name chosen in CanStartAbility rather than
            // the type. The sound, trophy and training effects therefore follow the animation that
            // was selected.
            if (m_UpperBodyStateName == "piano02")
            {
                SoundManager.Instance.PlaySeLoop("Piano_NekoFunjatta");
            }
            if (m_UpperBodyStateName == "pc01")
            {
                this.GetComponent<CharacterAI>().PCTrophyCheck();
            }
            if (m_UpperBodyStateName == "danbel")
            {
                this.GetComponent<CharacterAI>().DanberuStart(false);
                DeskObjManager.Instance.ShowDanbel(false);
                // Worked example for a full counter cycle, starting from 100 health: 100 minus 20
                // is above 1, so fatigue stays 20. LifeArmCnt 5 is not above 7, so no health is
                // lost. The counter becomes 6, and 20 minus 6 is 14, and 14 / 8 truncates to an
                // arm gain of 1. Gains of 1 continue until the counter reaches 13, because 20
                // minus 13 is 7 and 7 / 8 truncates to 0. Health loss begins on the fourth
                // session, when the counter is 8 before the increment.
                float fatigue_effect = 20;
                Health health = this.GetComponent<Health>();
                //body Fatigue
                if (health.CurrentHealth - fatigue_effect <= 1)
                {
                    // Low-health case: with 15 health, 15 minus 20 is at most 1, so fatigue
                    // becomes 20 minus 15 plus 1, which is 6. If the counter is high enough,
                    // health drops to 9. After the increment, 6 minus the counter is at most 0, so
                    // no arm gain is made.
                    fatigue_effect = fatigue_effect - health.CurrentHealth + 1;
                }
                if (fatigue_effect > 0)
                {
                    if (LifeArmCnt > 7)
                    {
                        health.SetCurrentHealth(health.CurrentHealth - fatigue_effect);
                        if (health.CurrentHealth < 1)
                        {
                            health.SetCurrentHealth(1);
                        }
                        ChatTired();//tired
                    }
                }
                else
                {
                    // Reached when health is 21 or more but the first check still triggered, for
                    // example at exactly 21 health, where fatigue works out to 0. Setting it to 1
                    // makes the gain below negative, so nothing is added.
                    fatigue_effect = 1;
                }
                // The counter increments on every session, whether or not health was drained, so
                // the gain keeps shrinking until ResetTired.
                LifeArmCnt++;
                fatigue_effect = fatigue_effect - LifeArmCnt;
                if ((int)(fatigue_effect / 8) > 0)
                {
                    m_CharacterStatus.AddArmStrength((int)(fatigue_effect / 8), true);
                }
            }

            if (m_UpperBodyStateName == "squat_otoko")
            {
                // Same fatigue and gain arithmetic as the dumbbell branch, but it uses LifeLegCnt
                // and raises leg strength; see the worked numbers there.
                float fatigue_effect = 20;
                Health health = this.GetComponent<Health>();
                //body Fatigue
                if (health.CurrentHealth - fatigue_effect <= 1)
                {
                    fatigue_effect = fatigue_effect - health.CurrentHealth + 1;
                }
                if (fatigue_effect > 0)
                {
                    if (LifeLegCnt > 7)
                    {
                        health.SetCurrentHealth(health.CurrentHealth - fatigue_effect);
                        if (health.CurrentHealth < 1)
                        {
                            health.SetCurrentHealth(1);
                        }
                        ChatTired();//tired
                    }
                }
                else
                {
                    fatigue_effect = 1;
                }
                LifeLegCnt++;
                fatigue_effect = fatigue_effect - LifeLegCnt;
                if ((int)(fatigue_effect / 8) > 0)
                {
                    m_CharacterStatus.AddLegStrength((int)(fatigue_effect / 8), true);
                }
            }


            if (m_UpperBodyStateName == "ReadBook")
            {
                this.GetComponent<CharacterAI>().ReadBookStart(false);
                // Same fatigue and gain arithmetic as the dumbbell branch, but it uses
                // LifeInteliCnt and raises intelligence.
                float fatigue_effect = 20;
                Health health = this.GetComponent<Health>();
                //body Fatigue
                if (health.CurrentHealth - fatigue_effect <= 1)
                {
                    fatigue_effect = fatigue_effect - health.CurrentHealth + 1;
                }
                if (fatigue_effect > 0)
                {
                    if (LifeInteliCnt > 7)
                    {
                        health.SetCurrentHealth(health.CurrentHealth - fatigue_effect);
                        if (health.CurrentHealth < 1)
                        {
                            health.SetCurrentHealth(1);
                        }
                        ChatTired();//tired
                    }
                }
                else
                {
                    fatigue_effect = 1;
                }
                LifeInteliCnt++;
                fatigue_effect = fatigue_effect - LifeInteliCnt;
                if ((int)(fatigue_effect / 8) > 0)
                {
                    m_CharacterStatus.AddIntelligence((int)(fatigue_effect / 8), true);
                }
            }

            // Props that are not consumed vanish as soon as the action starts. Consumed ones stay
            // visible with their collider disabled, so they cannot be interacted with again before
            // AbilityStopped destroys them.
            if (!ObjectDeleteOnEnd && DisableObject != null)
            {
                DisableObject.SetActive(false);
            }
            if (ObjectDeleteOnEnd && DisableObject != null)
            {
                var collider = DisableObject.GetComponent<Collider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
            }
            // The base start runs last, after the state names and side effects are in place.
            base.AbilityStarted();
        }

        /// <summary>
        /// Restores all three training counters to 5, so the next three sessions of each exercise
        /// drain no health and give the largest stat gains.
        /// </summary>
        public void ResetTired()
        {
            LifeArmCnt = 5;
            LifeLegCnt = 5;
            LifeInteliCnt = 5;
        }

        private void ChatTired()
        {
            // Only characters carrying a ChatEvent show the line; the text comes from
            // Localize.FindChat using the literal key and stays up for 10 seconds.
            var master = this.GetComponent<ChatEvent>();
            if (master != null)
            {
                master.Chat(Localize.Instance.FindChat("疲れた！！"), 10f);
            }
        }

        /// <summary>
        /// Returns the name of the state that the layer is in.
        /// </summary>
        /// <param name="layer">The layer that should be checked.</param>
        /// <returns>The name of the state that the layer is in.</returns>
        public override string GetDestinationState(int layer)
        {
            // Returns the names chosen in CanStartAbility; an empty string tells the caller that
            // this layer is not driven by the action.
            if (layer == m_AnimatorMonitor.BaseLayerIndex)
            {
                return m_BaseStateName;
            }
            if (layer == m_AnimatorMonitor.UpperLayerIndex)
            {
                return m_UpperBodyStateName;
            }
            return string.Empty;
        }

        public override bool Move()
        {
            // Only backward input (z below -0.1) or any sideways input beyond 0.1 cancels the
            // action; forward input does not. The method returns true either way.
            if (StopOnMove)
            {
                if (m_Controller.RelativeInputVector.z < -0.1f || m_Controller.RelativeInputVector.x < -0.1f || m_Controller.RelativeInputVector.x > 0.1f)
                {
                    StopAbility();
                }
            }
            return true;
        }

        private void StopGenericAction()
        {
            StopAbility();
        }

        /// <summary>
        /// Can the character backpack equip an item?
        /// </summary>
        /// <returns>True if an item can be equipped.</returns>
        public override bool CanHaveItemEquipped()
        {
            // Always false, whatever m_CanHaveItemEquipped holds, so no item can be equipped
            // during any generic action.
            return false;
        }

        /// <summary>
        /// Can the character interact with an item?
        /// </summary>
        /// <returns>True if the character can interact with an item.</returns>
        public override bool CanInteractItem()
        {
            return m_CanInteractItem;
        }

        /// <summary>
        /// Can IK be used on the specified layer?
        /// </summary>
        /// <param name="layer">The layer to determine if IK can be used.</param>
        /// <returns>True if IK can be used on the specified layer.</returns>
        public override bool CanUseIK(int layer)
        {
            // Layers other than the base and upper layers never use IK during the action.
            if (layer == m_AnimatorMonitor.BaseLayerIndex)
            {
                return m_UseLowerBodyIK;
            }
            if (layer == m_AnimatorMonitor.UpperLayerIndex)
            {
                return m_UseUpperBodyIK;
            }
            return false;
        }

        /// <summary>
        /// Returns the height that the Collider height should be adjusted by.
        /// </summary>
        /// <returns>The height that the Collider height should be adjusted by (can be negative).</returns>
        public override float GetColliderHeightAdjustment()
        {
            return m_ColliderHeightAdjustment;
        }

        /// <summary>
        /// The generic action has stopped.
        /// </summary>
        protected override void AbilityStopped()
        {
            Debug.Log("AbilityStopped() (Generic)" + this.name);
            // Turns the animator off again for characters whose render flag says they are not
            // visible. AbilityStarted re-enables it on the next action.
            if (m_CharacterStatus.m_IsRendered != null && m_CharacterStatus.m_IsRendered._isRendered == false)
            {
                if (m_Animator.enabled)
                {
                    m_Animator.enabled = false;
                }
            }

            // The base stop runs before the cleanup below; the state names are still intact at
            // this point because they are only cleared at the end.
            base.AbilityStopped();
            if (m_UpperBodyStateName == "piano02")
            {
                // Ends the looping piano sound that AbilityStarted began.
                SoundManager.Instance.StopSe();
            }
            if (m_UpperBodyStateName == "danbel")
            {
                this.GetComponent<CharacterAI>().WillDestroyObjReset();
                // Shows the dumbbell prop again, which AbilityStarted hid through DeskObjManager.
                DeskObjManager.Instance.ShowDanbel(true);
            }
            if (m_UpperBodyStateName == "ReadBook")
            {
                this.GetComponent<CharacterAI>().WillDestroyObjReset();
            }

            // Runs for every type, so the dumbbell and reading branches call WillDestroyObjReset
            // twice.
            this.GetComponent<CharacterAI>().WillDestroyObjReset();
            if (ObjectDeleteOnEnd && DisableObject != null)
            {
                DisableObject.SetActive(false);
                // Consumed props are both deactivated and destroyed; DisableObject is set to null
                // just below, so the reference is not reused.
                Destroy(DisableObject);
            }
            // Clearing the state names, type and prop makes the component inert until a caller
            // sets a new type and prop; CanStartAbility returns false for None.
            m_BaseStateName = string.Empty;
            m_UpperBodyStateName = string.Empty;
            type = Type.None;
            DisableObject = null;
        }


        /// <summary>
        /// Is the ability concurrent, meaning that other abilities can be started while it is active?
        /// </summary>
        /// <returns>True if the ability is concurrent.</returns>
        public override bool IsConcurrentAbility()
        {
            // Returning true lets other abilities start while this animation plays.
            return true;
        }

        /// <summary>
        /// Enables or disables the indicators that are associated with the ability.
        /// </summary>
        /// <param name="bl">Should the indicator be enabled?</param>
        public override void ChangeIndicator(bool bl)
        {
            if (m_TextIndicator != null)
            {
                // Hiding or showing the prompt happens for every type; the label below is set only
                // when showing.
                m_TextIndicator.SetActive(bl);
            }
            if (bl)
            {
                // Picks a localization key by type. Sushi, chopstick, fork, spoon and hand eating
                // all share the eat label. Types with no branch, such as None, keep the previous
                // text.
                if (type == Type.PC)
                {
                    m_text.text = Localize.Instance.FindKey("Action:PC");
                }
                else if (type == Type.Eat || type == Type.EatHand || type == Type.EatSushi || type == Type.EatHasi || type == Type.EatFork || type == Type.EatFork || type == Type.EatKnifeFork || type == Type.EatSpoon)
                {
                    m_text.text = Localize.Instance.FindKey("Action:Eat");
                }
                else if (type == Type.Drink || type == Type.DrinkCup)
                {
                    m_text.text = Localize.Instance.FindKey("Action:Drink");
                }
                else if (type == Type.Piano02)
                {
                    m_text.text = Localize.Instance.FindKey("Action:Piano");
                }
                else if (type == Type.Sleep)
                {
                    m_text.text = Localize.Instance.FindKey("Action:Sleep");
                }
                else if (type == Type.Danberu)
                {
                    m_text.text = Localize.Instance.FindKey("Action:Dumbbell");
                }
                else if (type == Type.ReadBook)
                {
                    m_text.text = Localize.Instance.FindKey("Action:Read a book");
                }
                else if (type == Type.Squat)
                {
                    m_text.text = Localize.Instance.FindKey("Action: Squat");
                }
            }
        }
    }
}
