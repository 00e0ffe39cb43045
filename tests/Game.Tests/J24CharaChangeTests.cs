/*
 * Drives the main scene's game-setting menu by taps and by direct SystemManager calls, then checks
 * which of the SystemManager.ChangeCharacter objects holds the Player tag, the ControlFreak2Input,
 * the camera target and the AI. The first test runs one switch, then the locked child through the
 * ad window, its unlock by message, and the menu's close. The second downs a character, takes it
 * over, and switches away with the AI setting on and then off. Frames are advanced with Host.Step
 * before a switch's results are read.
 */
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Input;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J24: the game menu's character buttons switch the playable character; locked ones open the ad
    // window instead and stay locked unless an ad rewards them (the menu as MainScene builds it).
    public class J24CharaChangeTests : GameTest
    {
        [Fact]
        public void CharacterButtonSwitchesThePlayerAndALockedOneWaitsForAnAdReward()
        {
            SystemManager sm = LoadMainScene();
            // Index 0, 1 and 2 of ChangeCharacter are the boy, the girl and the child; index 2 is
            // the one whose button is locked in this scene.
            GameObject boy = sm.ChangeCharacter[0], girl = sm.ChangeCharacter[1], child = sm.ChangeCharacter[2];
            // Set before the switch so the CurrentPlayerName check below shows that choosing the
            // boy copies this name.
            DestroyManager.Instance.BoyName = "Taro";
            Taps.Press("Setting");

            Assert.True(Host.Tap("CharaButton0"));
            Host.Step(4);
            Assert.Same(boy, sm.m_Character);
            Assert.Equal(0, sm.m_CharaNum);
            // The switch swaps roles both ways: the new player gets the Player tag and
            // ControlFreak2Input with AI off, and the one left behind gets the Character 1 tag and
            // AI with input off.
            Assert.Equal("Player", boy.tag);
            Assert.Equal("Character 1", girl.tag);
            Assert.True(girl.GetComponent<CharacterAI>().enabled);
            Assert.False(girl.GetComponent<ControlFreak2Input>().enabled);
            Assert.False(boy.GetComponent<CharacterAI>().enabled);
            Assert.True(boy.GetComponent<ControlFreak2Input>().enabled);
            Assert.Same(boy, Camera.main.GetComponent<CameraController>().Character);
            Assert.True(Host.FindAny("MySeatMark0").activeSelf);
            Assert.False(Host.FindAny("MySeatMark1").activeSelf);
            Assert.Equal("Taro", DestroyManager.Instance.CurrentPlayerName);
            // While the setting menu is open, time runs at 0.01; BackButton puts it back to 1.
            Assert.Equal(0.01f, Time.timeScale);

            // The child is locked: its button opens the ad window, and no ad plays here.
            Assert.True(Host.Tap("CharaButton2"));
            Assert.True(CanvasAdsUnlockManager.Instance.gameObject.activeSelf);
            Assert.Equal(CanvasAdsUnlockManager.Type.CharaChange, CanvasAdsUnlockManager.Instance.Unlocktype);
            Assert.Equal(2, CanvasAdsUnlockManager.Instance.UnlockNum);
            // The ad never answers, so after 30 frames the window has closed, yet Unlock_Chara[2]
            // is still false and a second tap keeps the boy as player.
            Assert.True(Host.Tap("PlayMovieButton"));
            Host.Step(30);
            Assert.False(CanvasAdsUnlockManager.Instance.gameObject.activeSelf);
            Assert.False(SaveGameManager.Instance.Unlock_Chara[2]);
            Assert.True(Host.Tap("CharaButton2"));
            Assert.Same(boy, sm.m_Character);

            // A finished ad answers by name on the DestroyManager object: the child is unlocked and saved.
            GameObject.Find("DestroyManager").SendMessage("ButtonPlayMovieAndUnLockHandle", "");
            Assert.True(SaveGameManager.Instance.Unlock_Chara[2]);
            // The unlock is checked in the ES2 save too, under the Unlock_Chara key with the
            // current slot suffix, not only in memory.
            Assert.True(ES2.LoadArray<bool>("Unlock_Chara" + SaveGameManager.Instance.SlotStr())[2]);
            Assert.False(Host.FindAny("AdsMark_Child").transform.Find("PlayMark").gameObject.activeSelf);
            CanvasAdsUnlockManager.Instance.gameObject.SetActive(false);
            Assert.True(Host.Tap("CharaButton2"));
            Host.Step(4);
            Assert.Same(child, sm.m_Character);
            // Taking over the child adds Default_Child to the camera's active states.
            Assert.Contains("Default_Child", Camera.main.GetComponent<CameraController>().ActiveStates);

            Assert.True(Host.Tap("BackButton"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(sm.m_CanvasGameSetting.activeSelf);
        }

        [Fact]
        public void TakingOverADownCharacterHidesTheControlsAndTheAiSettingDecidesWhoWalksOn()
        {
            SystemManager sm = LoadMainScene();
            GameObject girl = sm.ChangeCharacter[1], tomo = sm.ChangeCharacter[3];
            // 1000 damage from a Trap object leaves tomo (index 3) down, as the camera's
            // m_CharacterHasDied flag shows after the takeover.
            tomo.GetComponent<Health>().Damage(1000f, tomo.transform.position, Vector3.zero, 0f, new GameObject("Trap"), tomo);

            // Calling ChangeSelectCharacter directly skips the menu; with a down character as
            // player, the jump button is hidden.
            sm.ChangeSelectCharacter(3);
            Host.Step(4);
            Assert.Same(tomo, sm.m_Character);
            Assert.False(sm.CF2_ButtonJump.activeSelf);
            Assert.True(Camera.main.GetComponent<CameraController>().m_CharacterHasDied);
            Assert.True(girl.GetComponent<CharacterAI>().enabled);

            // A down character left behind gets no AI; with the AI setting off, neither does the girl.
            sm.ChangeSelectCharacter(1);
            Host.Step(4);
            Assert.False(tomo.GetComponent<CharacterAI>().enabled);
            Assert.False(Camera.main.GetComponent<CameraController>().m_CharacterHasDied);
            Assert.True(sm.CF2_ButtonJump.activeSelf);
            sm.ChangeCharaAION = false;
            sm.ChangeSelectCharacter(0);
            Host.Step(4);
            Assert.False(girl.GetComponent<CharacterAI>().enabled);
            Assert.Equal("Character 1", girl.tag);
        }
    }
}
