// The main scene's choice menus (owner: JT-E), built inside MainScene.Load's extra: the command
// canvas (SentakusiCommandManager, choice buttons "Choice1".."Choice6") with SentakuManager, the talk
// menu (TalkManager on CanvasTalk, buttons "TalkHello".."TalkOther"), the status window, the item
// menu ("Item1".."Item10") and the shop list ("Shop1".."Shop10"). Every choice button is a
// ButtonSentakuSi pressing its number, as the scene wires them. Press/Tap/Label/Bubble: the player's
// touch-control button, a tap on a menu button, a button's label, a character's speech bubble.
using System.Linq;
using Opsive.ThirdPersonController.UI;
using StandIn;
using UnityStandardAssets.Cameras;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.Scenes
{
    public static class ChoiceMenus
    {
        public static readonly string[] TalkButtons = { "TalkHello", "TalkCome", "TalkGive", "TalkApologize", "TalkWait", "TalkTalk", "TalkKiss", "TalkStatus", "TalkOther" };

        public static void Build()
        {
            // The camera parts SystemManager.CameraReset reaches when a menu closes.
            GameObject camera = Host.FindAny("Main Camera");
            if (camera.GetComponent<LookatTarget>() == null) camera.AddComponent<LookatTarget>();
            if (camera.GetComponent<CameraLookAtTargetFreeze>() == null) camera.AddComponent<CameraLookAtTargetFreeze>().enabled = false;
            GameObject command = Host.FindAny("CanvasCommand");
            Menu(command, "Choice", 6);
            MainScene.Root("SentakuManager").AddComponent<SentakuManager>();

            GameObject talk = Host.FindAny("CanvasTalk");
            TalkManager tm = talk.AddComponent<TalkManager>();
            for (int i = 0; i < TalkButtons.Length; i++) ChoiceButton(talk, TalkButtons[i], i + 1);
            GameObject other = talk.transform.Find("TalkOther").gameObject;
            MainScene.Set(tm, "OtherButton", other);
            MainScene.Set(tm, "OtherText", other.GetComponentInChildren<Text>(true));

            GameObject status = MainScene.Root("CanvasStatus");
            StatusManager sm = status.AddComponent<StatusManager>();
            sm.NameText = MainScene.Child("NameText", status).AddComponent<Text>();
            sm.StatusText = MainScene.Child("StatusText", status).AddComponent<Text>();

            GameObject items = MainScene.Root("CanvasItem");
            Menu(items, "Item", 10);
            items.AddComponent<ItemListManager>();

            GameObject shop = MainScene.Root("CanvasShopping");
            Menu(shop, "Shop", 10);
            shop.AddComponent<ShoppingSentakuManager>();
        }

        static void Menu(GameObject canvas, string prefix, int count)
        {
            canvas.AddComponent<Canvas>();
            SentakusiCommandManager scm = canvas.AddComponent<SentakusiCommandManager>();
            scm.TitleObj = MainScene.Child(prefix + "Title", canvas);
            scm.Title = MainScene.Child("Text", scm.TitleObj).AddComponent<Text>();
            scm.Sentakusi = Enumerable.Range(1, count).Select(i => ChoiceButton(canvas, prefix + i, i)).ToArray();
        }

        static Button ChoiceButton(GameObject parent, string name, int number)
        {
            GameObject go = MainScene.Child(name, parent);
            go.AddComponent<Image>();
            MainScene.Child("Text", go).AddComponent<Text>();
            ButtonSentakuSi press = go.AddComponent<ButtonSentakuSi>();
            Button button = go.AddComponent<Button>();
            button.onClick.AddListener(() => press.OnSentakuPress(number));
            return button;
        }

        public static void Press(string button)
        {
            HostInput.SetButton(button, true);
            Host.Step();
            HostInput.SetButton(button, false);
        }

        public static void Tap(string button)
        {
            Xunit.Assert.True(Host.Tap(button), button);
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
