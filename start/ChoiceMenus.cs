// The main scene's choice menus, built inside MainScene's extra build step: the command
// canvas (SentakusiCommandManager, choice buttons "Choice1".."Choice6") with SentakuManager, the talk
// menu (TalkManager on CanvasTalk, buttons "TalkHello".."TalkOther"), the status window, the item
// menu ("Item1".."Item10") and the shop list ("Shop1".."Shop10"). Every choice button is a
// ButtonSentakuSi pressing its number, as the scene wires them.
using System.Linq;
using StandIn;
using UnityStandardAssets.Cameras;
using UnityEngine;
using UnityEngine.UI;

namespace Start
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
    }
}
