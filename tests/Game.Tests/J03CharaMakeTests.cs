/*
 * Plays the character-make scene through named buttons and checks both what the picks do to the
 * models and the ad-lock rules. The first test starts from the title with MainScene.MadeCharacters
 * as the town's build extra. It goes to CharaMake and back into town, then checks the built girl.
 * The second test boots CharaMake on its own through StartCharaMake and uses Mark to read whether
 * an item shows its ad mark. It checks that the unlock canvas grants an item only when
 * DestroyManager's debug flag is set. A Host.Reset on the same data folder then shows what the
 * save keeps between starts.
 */
using System;
using System.Collections.Generic;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Integrations.EVP;
using Start;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J3: character make: picks, colours, gender and name; ad-locked items show their mark and stay
    // locked without a reward; the made character is built and becomes the player in town.
    public class J03CharaMakeTests : GameTest
    {
        [Fact]
        public void MadeCharacterIsBuiltFromThePicksAndBecomesThePlayerInTown()
        {
            // MadeCharacters runs inside the main scene's build, before its roots are activated.
            StartGame(MainScene.MadeCharacters);
            Assert.True(Host.Tap("CharaMakeButton"));
            Host.RunSeconds(1);
            Assert.Equal("CharaMake", SceneManager.GetActiveScene().name);
            // The hair tab, GirlHair1 and Color2 pick a hair and colour it. Color2 shows up later
            // as red on the hair's material.
            Assert.True(Host.Tap("HairTab"));
            Assert.True(Host.Tap("GirlHair1"));
            Assert.True(Host.Tap("Color2"));
            // The name is written straight into the InputField's text, without any typing.
            Host.FindAny("NameInput").GetComponent<InputField>().text = "Sakura";
            Assert.True(Host.Tap("StartGameButton"));
            // StartGameButton saves the looks, and within four seconds the town is active.
            Host.RunSeconds(4);

            Assert.Equal(MainScene.Name, SceneManager.GetActiveScene().name);
            // The name is saved under CharaMakeName1, and the girl is index 1 of Characters.
            Assert.Equal("Sakura", ES2.Load<string>("CharaMakeName1"));
            GameObject girl = CharaMakeTPCManager.Instance.Characters[1];
            Assert.Equal("Girl_TPC", girl.name);
            Assert.Equal("Sakura", girl.GetComponent<CharacterStatus>().Name);
            // The picked parts are found as clones under the Animator's head bone, and the hair
            // carries the Color2 red.
            Transform head = girl.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head);
            Assert.Equal(Color.red, head.Find("hair(Clone)").GetComponent<Renderer>().material.color);
            Assert.NotNull(head.Find("face(Clone)"));
            // The girl becomes the controlled m_Character with the Player tag. Characters[0] is
            // the character to swap to, and LoadFlag is set just as for a loaded game.
            Assert.Same(girl, SystemManager.Instance.m_Character);
            Assert.Equal("Player", girl.tag);
            Assert.Same(CharaMakeTPCManager.Instance.Characters[0], SystemManager.Instance.ChangeCharacter[0]);
            Assert.True(SaveGameManager.Instance.LoadFlag);
            // After two more seconds, no object named Aoi remains and the make scene's manager has
            // been destroyed.
            Host.RunSeconds(2);
            Assert.Null(Host.FindAny("Aoi"));
            Assert.True(CharaMakeManager.Instance == null);
        }

        /// <summary>
        /// Boots straight into CharaMake without the title, stepping two frames so the screen is
        /// built before the first tap.
        /// </summary>
        static void StartCharaMake()
        {
            CharaMakeScene.Register();
            Host.Boot(typeof(CharaMakeManager).Assembly);
            Host.LoadScene("CharaMake");
            Host.Step(2);
        }

        /// <summary>
        /// True when the button's PlayMark child is active, which means the item still shows as
        /// ad-locked. A button with no PlayMark child makes Find return null, and the call then
        /// throws.
        /// </summary>
        static bool Mark(string button)
        {
            return Host.FindAny(button).transform.Find("PlayMark").gameObject.activeSelf;
        }

        [Fact]
        public void AdLockedItemsKeepTheirMarkAndStayLockedUntilTheDebugRewardUnlocksThem()
        {
            StartCharaMake();
            CharaMakeManager make = CharaMakeManager.Instance;
            GameObject unlock = make.CanvasPlayMovieUnlock;
            // The girl is shown first, so only her cloth panel is active. Cloth 1 carries the ad
            // mark and cloth 0 does not.
            Assert.True(GameObject.Find("GirlCloth"));
            Assert.False(GameObject.Find("BoyCloth"));
            Assert.True(Mark("GirlCloth1"));
            Assert.False(Mark("GirlCloth0"));

            // After the hair tab, a colour tapped on the cloth tab colours the cloth part, not the hair.
            MaterialChangeColorInfo info = make.Charas[1].Cloths[0].AddComponent<MaterialChangeColorInfo>();
            // The material list is filled by hand so the colour pick has a material to set.
            info.m_mate = new[] { make.Charas[1].Cloths[0].GetComponent<Renderer>().material };
            Assert.True(Host.Tap("HairTab"));
            Assert.True(Host.Tap("ClothTab"));
            Assert.True(Host.Tap("Color2"));
            Assert.Equal(Color.red, info.m_mate[0].color);
            Assert.NotEqual(Color.red, make.Charas[1].Hairs[0].GetComponent<Renderer>().material.color);

            // Tapping a locked cloth opens the unlock canvas with the Cloth type instead of
            // putting the cloth on.
            Assert.True(Host.Tap("GirlCloth1"));
            Assert.True(unlock.activeSelf);
            Assert.Equal(CanvasAdsUnlockManager.Type.Cloth, unlock.GetComponent<CanvasAdsUnlockManager>().Unlocktype);
            // Without a reward the unlock does nothing: 30 frames later cloth 0 is still worn,
            // cloth 1 is still locked and the canvas is still open.
            Assert.True(Host.Tap("UnlockButton"));
            Host.Step(30);
            Assert.Equal(0, make.ClothNum[1]);
            Assert.True(make.GetisLockCloth(1));
            Assert.True(unlock.activeSelf);

            // With the debug flag set, UnlockButton grants at once. The canvas closes and cloth 1
            // is worn, and after the tab is tapped again its mark is hidden.
            DestroyManager.Instance.isDebug = true;
            Assert.True(Host.Tap("UnlockButton"));
            Assert.False(unlock.activeSelf);
            Assert.Equal(1, make.ClothNum[1]);
            Assert.True(make.Charas[1].Cloths[1].activeSelf);
            Assert.True(Host.Tap("ClothTab"));
            Assert.False(Mark("GirlCloth1"));

            // A mask cloth keeps the hair; a locked hair opens the unlock canvas instead.
            Assert.True(Host.Tap("GirlCloth2"));
            Assert.True(Host.Tap("HairTab"));
            Assert.True(Mark("GirlHair2"));
            // With mask cloth 2 on, the free GirlHair1 is not taken, and HairNum stays 0.
            Assert.True(Host.Tap("GirlHair1"));
            Assert.Equal(0, make.HairNum[1]);
            Assert.True(Host.Tap("ClothTab"));
            // Back in cloth 0, the locked hair 2 is not put on either; it opens the unlock canvas
            // instead.
            Assert.True(Host.Tap("GirlCloth0"));
            Assert.True(Host.Tap("HairTab"));
            Assert.True(Host.Tap("GirlHair2"));
            Assert.Equal(0, make.HairNum[1]);
            Assert.True(unlock.activeSelf);

            // The open cloth panel shows the boy's own locks; back to the title the looks are saved, and the unlock is kept.
            Assert.True(Host.Tap("ClothTab"));
            // The gender button switches to the boy, Charas[0], and moves the camera to (0, 1, 3).
            // The girl's cloth panel is no longer found.
            Assert.True(Host.Tap("GenderButton"));
            Assert.True(make.Charas[0].Root.activeSelf);
            Assert.False(make.Charas[1].Root.activeSelf);
            Assert.Equal(new Vector3(0f, 1f, 3f), Camera.main.transform.position);
            Assert.False(GameObject.Find("GirlCloth"));
            Assert.True(Mark("BoyCloth1"));
            Assert.False(Mark("BoyCloth0"));
            // Boy cloth 2 is put on before leaving so it can be checked after the restart.
            Assert.True(Host.Tap("BoyCloth2"));
            // StartCharaMake boots without the title, so the Title scene is registered before
            // TitleButton loads it.
            Start.TitleScene.Register();
            Assert.True(Host.Tap("TitleButton"));
            Host.RunSeconds(1.5f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.True(CharaMakeManager.Instance == null);

            // Host.Reset keeps DataFolder, so the second start reads the save: cloth 1 stays
            // unlocked for the girl and the boy still wears cloth 2.
            Host.Reset(DataFolder);
            StartCharaMake();
            Assert.False(Mark("GirlCloth1"));
            Assert.Equal(2, CharaMakeManager.Instance.ClothNum[0]);
        }
    }
}
