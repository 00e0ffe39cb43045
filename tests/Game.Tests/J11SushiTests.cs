/*
 * Sets up a sushi counter (a chef with an order choice, a counter seat and hidden sushi parts) and
 * checks the order flow from opening time to eating. SushiShop wires the chef's ChatEvent choice
 * to EventSusiya.EventSusiSet and gives each serving part a hidden child. SitDown re-enters the
 * seat's trigger and presses Action to sit, which opens the order list. The tests assert money,
 * the chef's bubbles and the parts served. They also check the player's eat type, the
 * GenericAction state and the one-order-per-visit rule.
 */
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Taps;

namespace Game.Tests
{
    // J11: the sushi shop: it opens at 09:00 (SusiyaManager); sitting at the counter near the chef
    // (ChatEvent.OnSitNear) opens the order list, whose choice runs EventSusiya: pay, serve, eat.
    public class J11SushiTests : GameTest
    {
        /// <summary>
        /// The counter seat's position. The chef stands 1.5 units past it.
        /// </summary>
        static readonly Vector3 SeatAt = new Vector3(100f, 0f, -25f);

        /// <summary>
        /// A hidden child, so the serving parts start unseen and only those served become active.
        /// </summary>
        static GameObject Part(string name, GameObject parent)
        {
            GameObject go = MainScene.Child(name, parent);
            go.SetActive(false);
            return go;
        }

        // The main scene with its menus and the trophy popup the surprise set clears a trophy on.
        static SystemManager Load()
        {
            return LoadMainScene(() =>
            {
                ChoiceMenus.Build();
                MainScene.TrophyPopup();
            });
        }

        // The chef (with EventSusiya wired to his order choice) and a counter seat handed over by
        // its SitTrigger; the player's Sit starts and stops on "Action".
        static EventSusiya SushiShop(SystemManager sm)
        {
            // Sit starts on button down and stops on a toggle, so each Action press sits down or
            // stands up. GenericAction is what later carries the EatSushi action.
            sm.m_Character.AddComponent<GenericAction>();
            Sit sit = sm.m_Character.GetComponent<Sit>();
            sit.StartType = Ability.AbilityStartType.ButtonDown;
            sit.StopType = Ability.AbilityStopType.ButtonToggle;

            GameObject chef = MainScene.AddCharacter("Ippei", 40, SeatAt + new Vector3(0f, 0f, 1.5f));
            chef.SetActive(false);
            // A 3 unit radius covers both the seat, 1.5 from the chef, and the step-off point in
            // SitDown, 3 from the chef.
            chef.GetComponent<SphereCollider>().radius = 3f;
            ChatEvent chat = chef.GetComponent<ChatEvent>();
            chat.ComeNearTalk = chat.ShopMember = chat.SitNearTalk = chat.SitNearOrder = true;
            chat.str_Aisatu = "Irasshai!";
            chat.str_SitNearTalk = "What will it be?";
            chat.str_SentakuTitie = "Order";
            // The four choices map to Choice1 to Choice4 in this order, with Omakase last.
            chat.str_Sentaku = new[] { "Tokujou", "Jou", "Nami", "Omakase" };
            EventSusiya susiya = chef.AddComponent<EventSusiya>();
            // The chef's choice event is pointed at EventSusiSet, so tapping a choice runs the
            // order.
            EventSentaku onChoice = new EventSentaku();
            onChoice.AddListener(susiya.EventSusiSet);
            MainScene.Set(chat, "m_EventSentaku", onChoice);
            GameObject set = Part("SusiSetAll", chef);
            susiya.SusiSetAll = set;
            susiya.SusiSet_Susigeta = Part("Susigeta", set);
            susiya.SusiSet_Susi = Part("Susi", set);
            susiya.SusiSet_TokuJou = Part("TokuJou", set);
            susiya.SusiSet_Jou = Part("Jou", set);
            susiya.SusiSet_Nami = Part("Nami", set);
            susiya.SusiSet_SakanaHone = Part("SakanaHone", set);
            susiya.SusiSet_WasabiGunkan = Part("WasabiGunkan", set);
            susiya.SusiSet_WasabiYama = Part("WasabiYama", set);
            GameObject plate = new GameObject("SusiPosition");
            plate.AddComponent<BoxCollider>().isTrigger = true;
            // The single serving position has an eat trigger whose sushi object is the TokuJou
            // part.
            SusiEatTrigger eat = plate.AddComponent<SusiEatTrigger>();
            MainScene.Set(eat, "SushiObj", susiya.SusiSet_TokuJou);
            susiya.SusiPosition = new[] { plate.transform };
            MainScene.Set(susiya, "m_SusiEatTrigger", eat);
            chef.SetActive(true);

            GameObject seatObj = new GameObject("SusiyaSeat");
            seatObj.SetActive(false);
            seatObj.transform.position = SeatAt;
            SitObject seat = seatObj.AddComponent<SitObject>();
            seat.SitPosition = MainScene.Child("SitPoint", seatObj).transform;
            seat.SitPoints = new[] { seat.SitPosition };
            seatObj.AddComponent<BoxCollider>().isTrigger = true;
            MainScene.Set(seatObj.AddComponent<SitTrigger>(), "Sitobj", seat);
            seatObj.SetActive(true);
            return susiya;
        }

        // Steps off the seat (staying near the chef) and back, so its trigger hands the seat over
        // again, and sits down.
        static void SitDown(SystemManager sm)
        {
            sm.m_Character.transform.position = SeatAt + new Vector3(0f, 0f, -1.5f);
            Host.Step(2);
            sm.m_Character.transform.position = SeatAt;
            Host.Step(2);
            Press("Action");
            Host.RunSeconds(0.7f);
        }

        [Fact]
        public void ShopOpensSitOrderPayThenEatTheSetServed()
        {
            SystemManager sm = Load();
            EventSusiya susiya = SushiShop(sm);
            GameObject chef = susiya.gameObject;
            GameObject player = sm.m_Character;
            Assert.False(SusiyaManager.Instance.Open);
            // 3600 times 9 seconds is 09:00, and after the steps the shop reports open and posts
            // its notice.
            sm.GameTime = 3600 * 9;
            Host.Step(31);
            Assert.True(SusiyaManager.Instance.Open);
            Assert.Equal("寿司屋開店！\n9:00-21:00", sm.m_EventNoticeText.text);

            // A part-time job from the chef's talk menu first; the order does not pay it again.
            chef.GetComponent<ChatEvent>().TalkOther = "Part time job";
            // The job raises money from 1500 to 3000.
            sm.m_CharacterStatus.Money = 1500;
            player.transform.position = SeatAt + new Vector3(0f, 0f, 0.3f);
            Host.Step(31);
            Press("Talk");
            Tap("TalkOther");
            Tap("Choice1");
            Assert.Equal(3000, sm.m_CharacterStatus.Money);
            SitDown(sm);
            Assert.Equal("What will it be?", Bubble(chef));
            Assert.True(sm.m_CanvasCommand.activeSelf);
            Assert.Equal("Omakase", Label("Choice4"));
            // Tokujou costs the 2800 that takes 3000 down to 200. GenericAction is disabled while
            // the set is being prepared.
            Tap("Choice1");
            Assert.Equal(200, sm.m_CharacterStatus.Money);
            Assert.Equal("あいよ！少々お待ちを！", Bubble(chef));
            Assert.False(player.GetComponent<GenericAction>().enabled);
            // After four seconds only the TokuJou part is shown and the player's eat type is
            // Tokujou.
            Host.RunSeconds(4f);
            Assert.True(susiya.SusiSet_TokuJou.activeSelf);
            Assert.False(susiya.SusiSet_Nami.activeSelf);
            Assert.Equal(SusiEatTrigger.Type.Tokujou, sm.m_CharacterStatus.Event_EatType);
            Assert.Equal("へい、おまちどうさま！", Bubble(chef));

            GenericAction action = player.GetComponent<GenericAction>();
            Assert.True(action.enabled);
            Assert.Equal(GenericAction.Type.EatSushi, action.type);
            // The re-enabled EatSushi action can be started, and eating hides the TokuJou part.
            Assert.True(player.GetComponent<RigidbodyCharacterController>().TryStartAbility(action));
            Assert.False(susiya.SusiSet_TokuJou.activeSelf);
        }

        // Too little money serves nothing (and still counts as the visit's order); with another order
        // allowed, the chef's choice (omakase) costs 500 to 1500 and serves a surprise.
        [Fact]
        public void ShortMoneyServesNothingAndOmakaseServesASurprise()
        {
            SystemManager sm = Load();
            EventSusiya susiya = SushiShop(sm);
            ChatEvent chat = susiya.GetComponent<ChatEvent>();
            CharacterStatus me = sm.m_CharacterStatus;
            // One short of the 2800 Tokujou price, so nothing is charged or served and the choice
            // menu closes.
            me.Money = 2799;
            SitDown(sm);
            Tap("Choice1");
            Assert.Contains("You dont have enough money", sm.m_MessageText.text);
            Host.RunSeconds(4f);
            Assert.Equal(2799, me.Money);
            Assert.False(susiya.SusiSetAll.activeSelf);
            Assert.False(sm.m_CanvasCommand.activeSelf);

            // Standing up and sitting again shows no order list, because the refused order still
            // counted for this visit.
            Press("Action");
            SitDown(sm);
            Assert.False(sm.m_CanvasCommand.activeSelf);

            // With AllowAddOrder set, a further order is allowed, and Omakase is taken with 1500
            // in hand.
            chat.AllowAddOrder = true;
            Press("Action");
            me.Money = 1500;
            SitDown(sm);
            Tap("Choice4");
            Host.RunSeconds(4f);
            // Omakase costs between 500 and 1500, so 0 to 1000 is left.
            Assert.InRange(me.Money, 0, 1000);
            Assert.False(susiya.SusiSet_TokuJou.activeSelf);
            GameObject[] surprise = { susiya.SusiSet_WasabiYama, susiya.SusiSet_WasabiGunkan, susiya.SusiSet_SakanaHone };
            // The surprise parts are listed in eat-type order from WasabiYamamori, so the index of
            // the shown one is added to that type. Eating it also clears the Sushiya_Eat trophy.
            int served = System.Array.FindIndex(surprise, g => g.activeSelf);
            Assert.Equal(SusiEatTrigger.Type.WasabiYamamori + served, me.Event_EatType);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Sushiya_Eat));
        }
    }
}
