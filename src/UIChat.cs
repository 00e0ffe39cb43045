/*
 * Runs an in-game world chat over Photon Chat. Awake connects only when DestroyManager reports
 * online play, and Update must keep calling client.Service so the ChatClient processes traffic and
 * raises the IChatClientListener callbacks below. OnConnected subscribes to the single world
 * channel. Incoming messages from OnGetMessages and outgoing ones from SendButton both pass
 * through AddChat, which keeps the last eight lines and rebuilds the Text. The isOnLine flag,
 * shared by DisConnectChat and OnDisconnected, separates a requested disconnect from an unexpected
 * one; an unexpected one triggers a reconnect and resubscribe.
 */
using Photon.Chat;

using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChat : MonoBehaviour, IChatClientListener
{
    public GameObject chat;
    public GameObject send;

    public Button worldButton;
    public Button sendButton;
    public InputField myInput;
    /// <summary>
    /// Holds the chat panel's visibility and is recomputed on every WorldButton toggle.
    /// </summary>
    private bool isDisplay = false;
    public string AppID;
    private ChatAppSettings chatAppSettings;
    /// <summary>
    /// Stays null until Connect runs, so Update skips Service while offline; SendButton,
    /// DisConnectChat and OnApplicationQuit assume Connect has already run.
    /// </summary>
    ChatClient client;
    public Text detail;

    public ScrollRect scrollRect;
    /// <summary>
    /// Read from PlayerPrefs in Connect and used as the chat user id, to colour the player's own
    /// lines, and to skip the player's own echoed messages.
    /// </summary>
    string myName;
    public GameObject inputError;
    public GameObject minError;
    public GameObject maxError;
    public GameObject TipsError;
    public GameObject ChatTipsInfo;

    /// <summary>
    /// True only between DisConnectChat and the OnDisconnected that follows it, so that callback
    /// can tell a requested disconnect from an unexpected one.
    /// </summary>
    public bool isOnLine = false;

    /// <summary>
    /// Set in Connect before any subscription is confirmed and again on a successful OnSubscribed;
    /// no code here sets it back to false.
    /// </summary>
    public bool isSubscribe;

    /// <summary>
    /// Rolling history of formatted chat lines, capped at eight by AddChat.
    /// </summary>
    List<string> detailMessage = new List<string>();

    public GameObject Speaker1Obj;
    public GameObject Speaker2Obj;
    public GameObject Speaker3Obj;

    public float SpeakerDelayTime = 0.2f;

    public static UIChat instance;

    public static UIChat Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not run yet; if no UIChat exists, it
            // logs an error and returns null.
            if (instance == null)
            {
                //根据类型得到场景中游戏的对象
                instance = (UIChat)FindObjectOfType(typeof(UIChat));
                //如果不存在
                if (instance == null)
                {
                    //出现无存在的报错提示
                    Debug.LogError(typeof(UIChat) + "is nothing");
                }
            }
            return instance;
        }
    }
    // Use this for initialization
    void Awake()
    {
        // Assigned before the object may deactivate itself, so Instance still resolves while
        // offline.
        instance = this;
        // Offline, the object disables itself, so Update, the speaker animation and the chat
        // connection never run.
        if (DestroyManager.Instance.isOnLine)
        {
            gameObject.SetActive(true);
            Connect();
        }
        else
        {
            gameObject.SetActive(false);
        }

        if (ChatTipsInfo.activeInHierarchy)
        {
            // The tip auto-hides after 60 seconds, but only if it was visible at Awake.
            Invoke("HideChatTipsInfo", 60f);
        }
    }

    private void OnEnable()
    {
        if (DestroyManager.Instance.isOnLine)
        {
            // Unity stops an object's coroutines when the object is disabled, so each enable
            // starts one fresh animation loop.
            StartCoroutine(ShowSpeaker1Obj());
        }
    }

    public void HideChatTipsInfo()
    {
        ChatTipsInfo.SetActive(false);
    }

    //延迟出现
    private IEnumerator ShowSpeaker1Obj()
    {
        // With SpeakerDelayTime at 0.2, the icons appear at 0.2, 0.4 and 0.6 s and all hide at 0.8
        // s. Realtime waits keep the loop running when timeScale is 0.
        yield return new WaitForSecondsRealtime(SpeakerDelayTime);
        Speaker1Obj.SetActive(true);
        yield return new WaitForSecondsRealtime(SpeakerDelayTime);
        Speaker2Obj.SetActive(true);
        yield return new WaitForSecondsRealtime(SpeakerDelayTime);
        Speaker3Obj.SetActive(true);
        yield return new WaitForSecondsRealtime(SpeakerDelayTime);
        Speaker1Obj.SetActive(false);
        Speaker2Obj.SetActive(false);
        Speaker3Obj.SetActive(false);
        // Each cycle starts a new coroutine instead of looping inside this one.
        StartCoroutine(ShowSpeaker1Obj());
    }

    /// <summary>
    /// 连接聊天服务器
    /// </summary>
    public void Connect()
    {
        isSubscribe = true;

        //连接聊天客户端
        myName = PlayerPrefs.GetString("PlayerName");
        Debug.Log("聊天服务器建立连接，用戶名 : " + myName);

        //连接
        client = new ChatClient(this, ExitGames.Client.Photon.ConnectionProtocol.Udp);
        //连接的设置
        chatAppSettings = PhotonNetwork.PhotonServerSettings.AppSettings.GetChatSettings();

        //连接区域
        client.ChatRegion = "CN";
        //连接chat服务器
        client.Connect(chatAppSettings.AppId, chatAppSettings.AppVersion, new AuthenticationValues(myName));
        //连接
        client.ConnectUsingSettings(chatAppSettings);

        // Shows the world button and its parent container.
        worldButton.gameObject.SetActive(true);
        worldButton.gameObject.transform.parent.gameObject.SetActive(true);

    }
    private void Update()
    {

        //聊天
        if (client != null)
        {
            // Without polling each frame, no callbacks fire, including OnConnected, so the world
            // channel is never subscribed.
            client.Service();
        }
    }






    /// <summary>
    /// 发送信息
    /// </summary>
    public void SendButton()
    {
        // An empty message shows the min error and a message over 20 characters shows the max
        // error, each hidden after one second; neither is sent. A 20-character message passes and
        // a 21-character one is rejected.
        if (myInput.text == "")
        {
            inputError.SetActive(true);
            minError.SetActive(true);
            StartCoroutine(ShowInputError(inputError, minError));
            return;
        }
        else if (myInput.text.Length > 20)
        {
            inputError.SetActive(true);
            maxError.SetActive(true);
            StartCoroutine(ShowInputError(inputError, maxError));
            return;
        }

        // The boolean result from PublishMessage chooses between a plain log and the reconnect
        // branch below.
        bool isSend = client.PublishMessage("世界频道", myInput.text, false);
        //加载打印聊天记录
        AddChat(myName, myInput.text);

        if (DestroyManager.Instance.JavaIsTestOpen())
        {
            DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_chat.ToString(), "chatMsg", myInput.text, 0);
        }

        // Cleared only after AddChat and the log call have used the text.
        myInput.text = "";
        if (isSend)
        {
            Debug.Log("发送数据结果为" + isSend);
        }
        else
        {
            Debug.Log("发送数据失败为" + isSend);
            // On failure, this reconnects PUN and chat and resubscribes to the world channel,
            // using the same steps as OnDisconnected.
            PhotonNetwork.ConnectUsingSettings();//连接服务器
            //连接的设置
            chatAppSettings = PhotonNetwork.PhotonServerSettings.AppSettings.GetChatSettings();
            //连接chat服务器
            client.Connect(chatAppSettings.AppId, chatAppSettings.AppVersion, new AuthenticationValues(myName));//连接聊天服务器
            //重新订阅世界频道
            client.Subscribe(new string[] { "世界频道" });
            client.ConnectUsingSettings(chatAppSettings);//使用设置连接聊天服务器
            Debug.LogError("重新连接连接聊天服务器并重新订阅世界频道！！！！");
        }
    }

    IEnumerator ShowInputError(GameObject input, GameObject error)
    {
        // Uses scaled time, unlike the speaker loop, so the error stays up for one game second.
        yield return new WaitForSeconds(1);
        input.SetActive(false);
        error.SetActive(false);
    }
    /// <summary>
    /// 世界聊天
    /// </summary>
    public void WorldButton()
    {

        // The next state is the inverse of the chat panel's current state; the send panel follows
        // it.
        isDisplay = !chat.activeSelf;
        chat.SetActive(isDisplay);
        send.SetActive(isDisplay);
    }






    /// <summary>
    /// 加载打印聊天记录
    /// </summary>
    /// <param name="name"></param>
    /// <param name="info"></param>
    void AddChat(string name, string info)
    {
        string str = "";
        // Below eight entries the line is appended. At eight, the oldest entry is removed first,
        // so a ninth message drops index 0 and the count stays at 8.
        if (detailMessage.Count < 8)
        {
            if (name == myName)
            {
                // Unity rich-text colour tags mark the player's own name yellow and others lime,
                // with the message on the next line.
                detailMessage.Add("<color=yellow>" + name + "</color> : \n" + info);
            }
            else
            {
                detailMessage.Add("<color=lime>" + name + "</color> : \n" + info);
            }
        }
        else if (detailMessage.Count >= 8)
        {
            detailMessage.RemoveAt(0);
            if (name == myName)
            {
                detailMessage.Add("<color=yellow>" + name + "</color> : \n" + info);
            }
            else
            {
                detailMessage.Add("<color=lime>" + name + "</color> : \n" + info);
            }
        }

        // Entries are joined with newlines between them and no trailing newline.
        for (int i = 0; i < detailMessage.Count; i++)
        {
            if (i == 0)
            {
                str += detailMessage[i];
            }
            else
            {
                str = str + "\n" + detailMessage[i];
            }

        }
        detail.text = str;

        // Forcing a canvas update first lets the ScrollRect see the new text height. A position of
        // 0 scrolls to the bottom, and the second update applies that position at once.
        Canvas.ForceUpdateCanvases();
        scrollRect.verticalNormalizedPosition = 0f;
        Canvas.ForceUpdateCanvases();
    }





    /// <summary>
    /// ChatManager--连接聊天成功的回掉方法
    /// </summary>
    public void OnConnected()
    {
        // Subscribing here means every successful connect, including a reconnect, rejoins the
        // world channel.
        client.AuthValues = new AuthenticationValues(myName);
        client.Subscribe(new string[] { "世界频道" });
    }


    /// <summary>
    /// ChatManager--断开连接聊天的回掉方法
    /// </summary>
    public void OnDisconnected()
    {
        // For a requested disconnect, the flag is consumed and the method returns without
        // reconnecting.
        if (isOnLine)
        {
            isOnLine = false;
            Debug.LogError("聊天手动断开连接");
            return;
        }
        // Any other disconnect reconnects PUN and chat and resubscribes.
        Debug.LogError("意外断开，重新连接聊天服务器！！！！");
        PhotonNetwork.ConnectUsingSettings();//连接服务器
        //连接的设置
        chatAppSettings = PhotonNetwork.PhotonServerSettings.AppSettings.GetChatSettings();
        //连接chat服务器
        client.Connect(chatAppSettings.AppId, chatAppSettings.AppVersion, new AuthenticationValues(myName));//连接聊天服务器
        //重新订阅世界频道
        client.Subscribe(new string[] { "世界频道" });
        client.ConnectUsingSettings(chatAppSettings);//使用设置连接聊天服务器
    }



    /// <summary>
    /// ChatManager--聊天接受数据(所有玩家)回掉方法
    /// </summary>
    /// <param name="channelName">频道名字</param>
    /// <param name="senders">区分玩家</param>
    /// <param name="messages">数据</param>
    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        Debug.LogError("接受数据！！！！！！");
        // Only the first sender and message are logged, so non-empty arrays are assumed.
        Debug.LogError("频道：" + channelName + ",发送者：" + senders[0] + ", 消息内容：" + messages[0]);
        for (int i = 0; i < senders.Length; i++)
        {
            // The player's own messages are skipped because SendButton already added them.
            if (senders[i] == myName) continue;
            AddChat(senders[i], messages[i].ToString());
        }
    }



    /// <summary>
    /// ChatManager--聊天取消订阅的回掉方法
    /// </summary>
    /// <param name="channels">读取订阅频道的名字</param>
    public void OnUnsubscribed(string[] channels)
    {
        // Any unsubscribe leads straight to a resubscribe to the world channel; only the first
        // channel name is logged.
        Debug.LogError(channels[0] + "订阅失败！！！重新订阅世界频道！");
        client.Subscribe(new string[] { "世界频道" });
    }


    /// <summary>
    /// ChatManager--聊天订阅的回掉方法
    /// </summary>
    /// <param name="channels">读取订阅频道的名字</param>
    /// <param name="results">设置订阅成功或失败</param>
    public void OnSubscribed(string[] channels, bool[] results)
    {
        // Only the first channel result is read, and a failed result leaves isSubscribe unchanged.
        if (channels[0] == "世界频道")
        {
            if (results[0])
            {
                isSubscribe = true;

            }
        }

    }







    /// <summary>
    /// 断开连接聊天
    /// </summary>
    public void DisConnectChat()
    {
        Debug.LogError("手动断开聊天断开连接");
        // Set before Disconnect so the resulting OnDisconnected does not reconnect.
        isOnLine = true;
        client.Disconnect(ChatDisconnectCause.DisconnectByClientLogic);
    }
    /// <summary>
    /// 异常状况
    /// </summary>
    void OnApplicationQuit()
    {
        Debug.LogError("聊天断开连接");
        // Closes the chat connection when the application quits.
        client.Disconnect(ChatDisconnectCause.DisconnectByClientLogic);
    }

    public void OnDisConnectOnLineTips()
    {
        // Shows the disconnect tip for one second through the same helper as the input errors.
        inputError.SetActive(true);
        TipsError.SetActive(true);
        StartCoroutine(ShowInputError(inputError, TipsError));
    }

    /// <summary>
    /// The remaining members are required by IChatClientListener and do nothing here.
    /// </summary>
    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
    }
    public void OnChatStateChange(ChatState state)
    {
    }
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
    }
    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
    }
    public void OnUserSubscribed(string channel, string user)
    {

    }
    public void OnUserUnsubscribed(string channel, string user)
    {

    }
}
