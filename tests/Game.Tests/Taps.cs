using System.Linq;
using Opsive.ThirdPersonController.UI;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The player's touch-control button, a tap on a menu button, a button's label, a character's speech bubble.
    public static class Taps
    {
        public static void Press(string button)
        {
            HostInput.SetButton(button, true);
            Host.Step();
            HostInput.SetButton(button, false);
        }

        public static void Tap(string button)
        {
            Assert.True(Host.Tap(button), button);
            Host.Step();
        }

        public static string Label(string button)
        {
            return GameObject.Find(button).GetComponentInChildren<Text>().text;
        }

        // The text of the speech bubble showing this character's line, or null.
        public static string Bubble(GameObject chara)
        {
            ChatHP_UI ui = Object.FindObjectsOfType<ChatHP_UI>().FirstOrDefault(u => u.m_Character == chara && u.ChatText.text.Length > 0);
            return ui == null ? null : ui.ChatText.text;
        }
    }
}
