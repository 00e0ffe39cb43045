/*
 * These tests check sitting, sleeping, the generic Action-button actions and shoulder-carrying on
 * the loaded main scene. They drive them with simulated touch presses, the vertical axis and frame
 * stepping on Host. The helpers build seats, beds and trigger volumes inactive, so each test can
 * set fields first and then activate them. Unity runs a component's Awake only once its GameObject
 * is active. Each test asserts ability state, SystemManager flags, positions, health and sounds
 * after a set number of frames or seconds.
 */
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J16: sitting, sleeping and the generic actions the player starts with the Action button.
    public class J16SitSleepActionTests : GameTest
    {
        // A touch button pressed for a frame, then one frame more.
        static void Press(string button)
        {
            Taps.Press(button);
            Host.Step();
        }

        /// <summary>
        /// Holds the vertical axis at -1 for two frames, the step-back the Sit and Sleep abilities
        /// stop on. It then zeroes the axis so later frames add no movement.
        /// </summary>
        static void StepBack()
        {
            HostInput.SetAxis("Vertical", -1f);
            Host.Step(2);
            HostInput.SetAxis("Vertical", 0f);
        }

        // A seat (inactive until the caller wakes it) with a sit point for each offset.
        static SitObject Seat(string name, Vector3 position, params Vector3[] points)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            var seat = go.AddComponent<SitObject>();
            // Each offset becomes a child named SitPoint0, SitPoint1 and so on, in argument order.
            // For example, offsets (-0.5,0.4,0) and (0.5,0.4,0) give SitPoint0 on the left and
            // SitPoint1 on the right.
            seat.SitPoints = points.Select((p, i) =>
            {
                Transform t = MainScene.Child("SitPoint" + i, go).transform;
                t.localPosition = p;
                return t;
            }).ToArray();
            // The first point is the default sit position, so callers must pass at least one
            // offset; with none, SitPoints[0] throws.
            seat.SitPosition = seat.SitPoints[0];
            return seat;
        }

        // A two-bed, inactive until the caller has set its height spots, in front of the player.
        static SleepObject Bed()
        {
            var bedObj = new GameObject("Bed");
            bedObj.SetActive(false);
            // The bed stands 1.5 m ahead of the player start along z, the same spot the seats use.
            bedObj.transform.position = MainScene.PlayerStart + new Vector3(0, 0, 1.5f);
            var bed = bedObj.AddComponent<SleepObject>();
            bed.SleepPosition = MainScene.Child("SleepPosition", bedObj).transform;
            bed.HowManyBed = 2;
            return bed;
        }

        /// <summary>
        /// Reuses an ability the character already has or adds one. Either way it sets ButtonDown,
        /// so the next Action press starts it.
        /// </summary>
        static T Ability<T>(GameObject chara) where T : Ability
        {
            T a = chara.GetComponent<T>() ?? chara.AddComponent<T>();
            a.StartType = Opsive.ThirdPersonController.Abilities.Ability.AbilityStartType.ButtonDown;
            return a;
        }

        // The player's GenericAction with its prompt on the touch-control canvas, as the scene sets it.
        static GenericAction PlayerAction(GameObject player)
        {
            GenericAction action = Ability<GenericAction>(player);
            // With ButtonToggle, a second Action press stops the action, which the eat, piano and
            // dumbbell tests rely on.
            action.StopType = Opsive.ThirdPersonController.Abilities.Ability.AbilityStopType.ButtonToggle;
            // The prompt and its Text child are created under SystemManager's indicator parent and
            // start hidden, so a test can see a trigger turn them on.
            action.m_TextIndicator = MainScene.Child("ActionIndicator", SystemManager.Instance.m_AbilityIndicatorTexts);
            action.m_text = MainScene.Child("Text", action.m_TextIndicator).AddComponent<UnityEngine.UI.Text>();
            action.m_TextIndicator.SetActive(false);
            return action;
        }

        // A trigger volume in front of the player carrying the given component.
        static T Volume<T>(Vector3 position, GameObject parent = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            // With worldPositionStays false, the world position is assigned on the next line, so
            // the volume lands at the given world point whatever the parent.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // A 3 m cube reaches 1.5 m each way, so a point 1 m from the player start still covers
            // the player.
            box.size = new Vector3(3, 3, 3);
            return go.AddComponent<T>();
        }

        [Fact]
        public void PlayerSitsDownFromSitTriggerAndStandsUpBySteppingBack()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            Sit sit = Ability<Sit>(player);
            SitObject seat = Seat("Chair", MainScene.PlayerStart + new Vector3(0, 0, 1.5f), new Vector3(0, 0.4f, 0));
            GameObject chair = seat.gameObject;
            // The trigger volume is a child of the chair at the chair's own position. Its Sitobj
            // member is set so it hands this seat to the player.
            SitTrigger trigger = Volume<SitTrigger>(chair.transform.position, chair);
            MainScene.Set(trigger, "Sitobj", seat);
            trigger.gameObject.SetActive(true);
            chair.SetActive(true);
            // Two frames let the trigger register the player's overlap before the press.
            Host.Step(2);

            Press("Action");
            Assert.True(sit.IsActive);
            // Right after the press, the seat is already taken but the sitting flag is still false
            // while the player moves to the seat.
            Assert.False(seat.CanSit());
            Assert.False(sm.isCharacterSitting);
            // 2.5 s is enough for the player to reach SitPoints[0] and settle into the sat state.
            Host.RunSeconds(2.5f);
            Assert.Equal(seat.SitPoints[0].position, player.transform.position);
            Assert.True(sm.isCharacterSitting);
            Assert.True(sm.isCharacterSat);
            Assert.True(sit.isSat);

            StepBack();
            Assert.False(sit.IsActive);
            Assert.True(seat.CanSit());
            Assert.False(sm.isCharacterSitting);
            Assert.False(sm.isCharacterSat);
            // Standing up must give gravity back to the player's rigidbody.
            Assert.True(player.GetComponent<Rigidbody>().useGravity);
        }

        [Fact]
        public void SittingDownAgainIsNotUndoneByAStepBackInTheFirstMoments()
        {
            LoadMainScene();
            Sit sit = Ability<Sit>(MainScene.Player);
            SitObject sofa = Seat("Sofa", MainScene.PlayerStart + new Vector3(0, 0, 1.5f), new Vector3(0, 0.4f, 0));
            // MoveInstant is set here, and the loop checks that sitting down a second time behaves
            // like the first.
            sofa.MoveInstant = true;
            sofa.gameObject.SetActive(true);
            Host.Step();

            for (int round = 0; round < 2; round++)
            {
                sit.SetSitObject(sofa);
                Press("Action");
                // A step-back in the first frames after pressing leaves the sit active; after 1 s
                // the same step-back stands the player up.
                StepBack();
                Assert.True(sit.IsActive);
                Host.RunSeconds(1f);
                StepBack();
                Assert.False(sit.IsActive);
            }
        }

        [Fact]
        public void SeatWithoutCollidersGivesThemAllBackOnStandingUp()
        {
            LoadMainScene();
            // The mob is placed 60 m along x, away from the player start.
            GameObject mob = MainScene.AddCharacter("Mob", 30, MainScene.PlayerStart + new Vector3(60, 0, 0));
            Sit sit = mob.GetComponent<Sit>();
            Collider range = mob.transform.Find("MiddleTrigger").GetComponent<Collider>();
            SitObject sofa = Seat("Sofa", mob.transform.position + new Vector3(0, 0, 1.5f), new Vector3(0, 0.4f, 0));
            // With ColliderON false, the mob's MiddleTrigger collider is turned off while seated
            // and must come back on when StopAbility runs.
            sofa.ColliderON = false;
            sofa.gameObject.SetActive(true);
            Host.Step();

            sit.SetSitObject(sofa);
            // The ability is started directly rather than by button, since this character is not
            // the player.
            sit.StartAbility();
            Host.RunSeconds(3f);
            Assert.False(range.enabled);
            sit.StopAbility();
            Assert.True(range.enabled);
        }

        [Fact]
        public void FriendTakesTheOtherBenchSeatAndEachSeatIsFreedOnItsOwn()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            Sit sit = Ability<Sit>(player);
            GameObject friend = MainScene.AddCharacter("Friend", 30, MainScene.PlayerStart + new Vector3(1, 0, 0));
            // The friend sits under the CharacterGirls group with its AI on and is listed as the
            // player's defender. That lets the bench's SitNearDefender send her to the other seat.
            friend.transform.SetParent(MainScene.System.CharacterGirls.transform);
            friend.GetComponent<CharacterAI>().enabled = true;
            player.GetComponent<CharacterStatus>().DefenderChara.Add(friend);
            SitObject bench = Seat("Bench", MainScene.PlayerStart + new Vector3(0, 0, 1.5f), new Vector3(-0.5f, 0.4f, 0), new Vector3(0.5f, 0.4f, 0));
            bench.SitNearDefender = true;
            // ParentSet makes the bench the friend's parent while she sits, as asserted below.
            bench.ParentSet = true;
            bench.gameObject.SetActive(true);
            Host.Step();

            // The bench's trigger hands the seat over; Action sits down.
            sit.SetSitObject(bench);
            Press("Action");
            Host.RunSeconds(3f);
            Sit friendSit = friend.GetComponent<Sit>();
            Assert.True(friendSit.IsActive);
            Assert.True(friend.GetComponent<CharacterAI>().isDefendCharaSit);
            Assert.Equal(bench.SitPoints[0].position, player.transform.position);
            Assert.Equal(bench.SitPoints[1].position, friend.transform.position);
            Assert.Same(bench.transform, friend.transform.parent);
            // Both sit points are in use, so the bench reports it cannot take anyone.
            Assert.False(bench.CanSit());

            StepBack();
            Assert.False(sit.IsActive);
            Assert.True(friendSit.IsActive);
            // Only the player's point was freed, so the bench can seat again while the friend
            // stays put.
            Assert.True(bench.CanSit());
            sit.SetSitObject(bench);
            Press("Action");
            Host.RunSeconds(3f);
            // The player takes point 0 again and the friend keeps point 1.
            Assert.Equal(0, sit.Sitting);
            Assert.Equal(1, friendSit.Sitting);
            Assert.Equal(bench.SitPoints[0].position, player.transform.position);

            // Asked to come along, she stands up back in the girls' group.
            friend.GetComponent<CharacterAI>().DefendStart(player);
            Assert.False(friendSit.IsActive);
            Assert.Same(MainScene.System.CharacterGirls.transform, friend.transform.parent);
        }

        [Fact]
        public void EatAndPianoTriggersSetTheActionTheActionButtonStarts()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            GenericAction action = PlayerAction(player);
            var health = player.GetComponent<Health>();
            // Health starts at 50 so the food's recovery of 30 shows as 80.
            health.SetCurrentHealth(50);

            EatTrigger food = Volume<EatTrigger>(MainScene.PlayerStart + new Vector3(0, 0, 1));
            // Entering the food's volume sets the action type to Eat, shows the prompt and writes
            // the localized Action:Eat label.
            food.type = GenericAction.Type.Eat;
            food.gameObject.AddComponent<ItemSub>().Recovery = 30;
            food.gameObject.SetActive(true);
            Host.Step(2);
            Assert.Equal(GenericAction.Type.Eat, action.type);
            Assert.True(action.m_TextIndicator.activeSelf);
            Assert.Equal(Localize.Instance.FindKey("Action:Eat"), action.m_text.text);
            Press("Action");
            Assert.True(action.IsActive);
            Assert.Equal(80, health.CurrentHealth);
            // Eating hides the food object.
            Assert.False(food.gameObject.activeSelf);
            Press("Action");
            Assert.False(action.IsActive);
            // Stopping clears the action type back to None.
            Assert.Equal(GenericAction.Type.None, action.type);

            ActionTrigger piano = Volume<ActionTrigger>(MainScene.PlayerStart + new Vector3(0, 0, -1));
            // The piano trigger gets its action type through its atype member.
            MainScene.Set(piano, "atype", GenericAction.Type.Piano02);
            piano.gameObject.SetActive(true);
            Host.Step(2);
            Press("Action");
            Assert.True(action.IsActive);
            Assert.Contains(SoundManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "Piano_NekoFunjatta");
            Press("Action");
            Assert.False(action.IsActive);
            Assert.DoesNotContain(SoundManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "Piano_NekoFunjatta");
            // Moving the piano 10 m back puts its 3 m box well behind the player. On leaving it,
            // the type returns to None and Action starts nothing.
            piano.transform.position += new Vector3(0, 0, -10);
            Host.Step(2);
            Assert.Equal(GenericAction.Type.None, action.type);
            Press("Action");
            Assert.False(action.IsActive);
        }

        [Fact]
        public void DumbbellsBuildArmsAndTireFromTheFourthSetOn()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            GenericAction action = PlayerAction(player);
            var status = player.GetComponent<CharacterStatus>();
            var health = player.GetComponent<Health>();
            // The scene's dumbbell object is hidden during each set and shown again once the set
            // stops.
            GameObject sceneDumbbell = GameObject.Find("Danberu");
            // DeskObjManager's Danberu member is replaced with a template made by Host.
            MainScene.Set(DeskObjManager.Instance, "Danberu", Host.MakeTemplate("DanberuPrefab"));
            GameObject bench = Volume<DanbelTrigger>(MainScene.PlayerStart).gameObject;
            bench.SetActive(true);
            Host.Step(2);

            for (int set = 1; set <= 4; set++)
            {
                Press("Action");
                Assert.True(action.IsActive);
                Assert.False(sceneDumbbell.activeSelf);
                Assert.Equal(set, status.ArmStrength);
                // ArmStrength equals the set number. Health stays at MaxHealth for sets 1 to 3 and
                // drops by 20 on set 4. For example, on set 4 it is MaxHealth - 20.
                Assert.Equal(set < 4 ? health.MaxHealth : health.MaxHealth - 20, health.CurrentHealth);
                Press("Action");
                Assert.True(sceneDumbbell.activeSelf);
                Assert.Equal(GenericAction.Type.None, action.type);
                // The player steps off the bench and back on.
                bench.SetActive(false);
                Host.Step(2);
                bench.SetActive(true);
                Host.Step(2);
            }
            Assert.Equal(9, action.LifeArmCnt);
        }

        [Fact]
        public void BedHandedOverIsSleptInWithTheFriendAndHealsUntilSteppingBack()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            // Both characters get a Fall component.
            player.AddComponent<Fall>();
            Sleep sleep = Ability<Sleep>(player);
            GameObject friend = MainScene.AddCharacter("Friend", 30, MainScene.PlayerStart + new Vector3(1, 0, 0));
            friend.AddComponent<Fall>();
            Sleep friendSleep = friend.AddComponent<Sleep>();
            player.GetComponent<CharacterStatus>().DefenderChara.Add(friend);
            SleepObject bed = Bed();
            bed.PositionMiddle1 = MainScene.Child("Middle1", bed.gameObject).transform;
            bed.PositionMiddle1.localPosition = new Vector3(0, 0.5f, 0);
            bed.SleepNearDefender = true;
            bed.gameObject.SetActive(true);
            var health = player.GetComponent<Health>();
            health.SetCurrentHealth(50);
            Host.Step();
            Press("Action");
            // Without a handed-over bed, Action does not start sleeping.
            Assert.False(sleep.IsActive);

            sleep.SetSleepObject(bed);
            Press("Action");
            Assert.True(sleep.IsActive);
            // SleepNearDefender brings the listed friend to sleep at the same time, flagged on her
            // AI.
            Assert.True(friendSleep.IsActive);
            Assert.True(friend.GetComponent<CharacterAI>().isDefendCharaSleep);
            // The player's blob shadow is hidden while asleep and shown again on waking.
            Assert.False(sm.BlobShadow.activeSelf);
            Host.RunSeconds(3f);
            Assert.Equal(bed.PositionMiddle1.position, player.transform.position);
            Assert.True(sm.isCharacterSitting);
            Assert.True(sm.isCharacterSat);
            // Health climbs from 50 to about 51 over the 3 s. The range allows for frame timing.
            Assert.InRange(health.CurrentHealth, 50.5f, 51.5f);

            StepBack();
            Assert.False(sleep.IsActive);
            Assert.False(sm.isCharacterSitting);
            Assert.True(sm.BlobShadow.activeSelf);
            Assert.False(friend.GetComponent<CharacterAI>().isDefendCharaSleep);
            Press("Action");
            // After waking, a further press starts nothing, just as before the handover.
            Assert.False(sleep.IsActive);
        }

        [Fact]
        public void SmallSleeperLiesOnHerSpotInATwoBedWithSeveralHeights()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            player.AddComponent<Fall>();
            Sleep sleep = Ability<Sleep>(player);
            // The player's height type is set to Small1 on its Sit component.
            player.GetComponent<Sit>().SetHeight(Sit.CharacterHeightTypeID.Small1);
            SleepObject bed = Bed();
            GameObject bedObj = bed.gameObject;
            bed.PositionBig1 = MainScene.Child("Big1", bedObj).transform;
            bed.PositionBig2 = MainScene.Child("Big2", bedObj).transform;
            bed.PositionMiddle1 = MainScene.Child("Middle1", bedObj).transform;
            bed.PositionSmall1 = MainScene.Child("Small1", bedObj).transform;
            bed.PositionSmall1.localPosition = new Vector3(0, 0.3f, 0.2f);
            bedObj.SetActive(true);
            Host.Step();

            sleep.SetSleepObject(bed);
            Press("Action");
            Host.RunSeconds(3f);
            Assert.True(sleep.IsActive);
            // Among the Big, Middle and Small spots, the player lies on PositionSmall1.
            Assert.Equal(bed.PositionSmall1.position, player.transform.position);
        }

        [Fact]
        public void KnockedOutCharacterIsCarriedOnTheShoulderAndDroppedAhead()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            // A right-shoulder bone is added under the player's chest as the carry anchor.
            player.GetComponent<RagdollGenerater>().ShoulderR_T = MainScene.Child("RightShoulder", player.transform.Find("root/Hips/Chest").gameObject).transform;
            // With the camera reset to identity, forward input walks the player along +z toward
            // the victim.
            Camera.main.transform.rotation = Quaternion.identity;
            Camera.main.GetComponent<CameraController>().ImmediatePosition();
            Carry carry = Ability<Carry>(player);
            carry.StopType = Opsive.ThirdPersonController.Abilities.Ability.AbilityStopType.ButtonToggle;
            GameObject victim = MainScene.AddCharacter("Victim", 31, MainScene.PlayerStart + new Vector3(0, 0, 2.5f));
            GameObject template = Host.MakeTemplate("Ragdoll");
            GameObject hips = MainScene.Child("Hips", template);
            hips.AddComponent<Rigidbody>();
            hips.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            // The ragdoll template's Hips has a rigidbody and a box collider. The victim's hips go
            // on the Ragdoll layer.
            victim.GetComponent<RagdollGenerater>().RagdollSet(template);
            victim.transform.Find("root/Hips").gameObject.layer = LayerMask.NameToLayer("Ragdoll");
            // 1000 damage knocks the victim out, and the next frame puts it in ragdoll state.
            victim.GetComponent<Health>().Damage(1000, victim.transform.position, Vector3.zero, 0, player, null);
            Host.Step();
            Assert.True(victim.GetComponent<RagdollGenerater>().isRagDoll);
            Press("Action");
            // From 2.5 m away, the press does not start Carry.
            Assert.False(carry.IsActive);

            HostInput.SetAxis("Vertical", 1f);
            Host.Step(10);
            HostInput.SetAxis("Vertical", 0f);
            Host.Step(4);
            // After walking 10 frames and settling 4, the victim's hips are recorded as the
            // player's RagdollChara.
            Assert.Same(victim.transform.Find("root/Hips").gameObject, player.GetComponent<CharacterStatus>().RagdollChara);
            Press("Action");
            Assert.True(carry.IsActive);
            Assert.Same(player.GetComponent<RagdollGenerater>().ShoulderR_T, victim.transform.parent);
            // While carried, the victim is parented to the shoulder, its controller is off, its
            // rigidbody is kinematic and GenericAnime runs.
            Assert.False(victim.GetComponent<RigidbodyCharacterController>().enabled);
            Assert.True(victim.GetComponent<Rigidbody>().isKinematic);
            Assert.True(victim.GetComponent<GenericAnime>().IsActive);

            HostInput.SetAxis("Vertical", 1f);
            Host.Step(15);
            HostInput.SetAxis("Vertical", 0f);
            // After 15 frames of walking, the victim stays at the shoulder with a -0.16 x offset.
            Assert.Equal(player.GetComponent<RagdollGenerater>().ShoulderR_T.position + new Vector3(-0.16f, 0, 0), victim.transform.position);
            Press("Action");
            Assert.False(carry.IsActive);
            Assert.Null(victim.transform.parent);
            // On release, the victim is unparented and placed one unit ahead and one unit up from
            // the player, still a ragdoll.
            Assert.Equal(player.transform.position + player.transform.forward + Vector3.up, victim.transform.position);
            Assert.True(victim.GetComponent<RagdollGenerater>().isRagDoll);
            Assert.False(victim.GetComponent<GenericAnime>().IsActive);
        }
    }
}
