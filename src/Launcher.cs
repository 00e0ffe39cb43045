/*
 * Runs the online menu flow: a name check, a Photon connection, the lobby, a fixed grid of room
 * buttons, and joining the chosen room. Awake builds the buttons first. Connect then sets
 * isConnecting and starts a countdown that Update runs. Photon callbacks either advance to the
 * lobby and room or reset the panels. The timeout, the disconnect handler and the lobby handler
 * each stop the countdown and reset its text. The shared DestroyManager instance carries the
 * online flag and the press timestamp used for elapsed-time reporting.
 */
using System;
using System.Collections.Generic;
using Photon.Pun.Demo.PunBasics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
#pragma warning disable 649
using Photon.Pun.UtilityScripts;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using DG.Tweening;

public class Launcher : Photon.Pun.MonoBehaviourPunCallbacks
{
    #region 输入名字
    /// <summary>
    /// 输入名字界面
    /// </summary>
    [Tooltip("输入名字界面")]
    [SerializeField]
    private GameObject controlPanel;
    [SerializeField]
    private GameObject playerInputName;
    [SerializeField]
    private GameObject joinroomPanel;
    [SerializeField]
    private Transform RoomListContent;
    [SerializeField]
    private GameObject RoomListPrefab;
    public GameObject diceBtn;

    [SerializeField]
    private CanvasGroup MenuCanvasGroup;
    [SerializeField]
    private CanvasGroup PunCanvasGroup;

    /// <summary>
    /// 连接提示
    /// </summary>
    [Tooltip("连接提示")]
    [SerializeField]
    private Text feedbackText;

    /// <summary>
    /// 连接时间
    /// </summary>
    [Tooltip("连接时间")]
    [SerializeField]
    private Text connectTimeText;
    /// <summary>
    /// Gates the countdown in Update. Connect sets it; OnJoinedLobby, OnDisconnected and the
    /// timeout branch clear it.
    /// </summary>
    bool canConnectTime = false;//可以计时了吗
    #endregion

    #region 房间列表
    /// <summary>
    /// Awake divides this by maxPlayersPerRoom to get the button count, so maxPlayersPerRoom must
    /// be above zero.
    /// </summary>
    private int MaxCCU = 500;//专属最大在线人数服务器
    /// <summary>
    /// Cast to byte for RoomOptions.MaxPlayers, so it must stay within 1 to 255 to keep its value.
    /// </summary>
    [SerializeField]
    private int maxPlayersPerRoom = 50;//专属最大容纳人数
    /// <summary>
    /// Base for each room's name: the base plus a 1-based index serves as both the Photon room name
    /// and the RoomListInfo key.
    /// </summary>
    string roomName = "樱花分校";
    /// <summary>
    /// Only names added in Awake are tracked; OnRoomListUpdate ignores any room whose name is not a
    /// key here.
    /// </summary>
    public Dictionary<string, GameObject> RoomListInfo = new Dictionary<string, GameObject>();
    #endregion

    #region 游戏信息
    /// <summary>
    /// Connect restarts the countdown from this value; the timeout, disconnect and lobby paths
    /// write 30 back directly.
    /// </summary>
    private float connectMaxTime = 30;
    private float connectCurrentTime = 30;//连接游戏倒计时时间

    string gameVersion = "1";
    [Tooltip("The UI Loader Anime")]
    [SerializeField]
    private LoaderAnime loaderAnime;
    #endregion

    /// <summary>
    /// Set only by Connect; room buttons call JoinOrCreateRoom only while it is true, and the
    /// timeout and disconnect paths clear it.
    /// </summary>
    private bool isConnecting;
    public static Launcher instance;

    /// <summary>
    /// Lazily finds the scene's Launcher on first access while the static field is null; logs an
    /// error and returns null when none exists.
    /// </summary>
    public static Launcher Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (Launcher)FindObjectOfType(typeof(Launcher));
                if (instance == null)
                {
                    Debug.LogError(typeof(Launcher) + "is nothing");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Builds one button per room up front; later lobby updates only rewrite their player counts
    /// and interactable state.
    /// </summary>
    void Awake()
    {
        if (loaderAnime == null)
        {
            Debug.LogError("<Color=Red><b>Missing</b></Color> loaderAnime Reference.", this);
        }

        //将来自PhotonNetwork加载的场景放入RoomPref
        PhotonNetwork.AutomaticallySyncScene = true;
        //添加并保存10个房间
        int roomSum = MaxCCU / maxPlayersPerRoom;
        // Integer division sets the count: 500 / 50 gives 10 buttons, and 500 / 60 would give 8.
        for (int i = 0; i < roomSum; i++)
        {
            // Each iteration gets its own copy of the index for the click lambda; capturing the
            // loop variable itself would give every button the final value.
            int temp = i;
            GameObject go = Instantiate(RoomListPrefab, RoomListContent.position, Quaternion.identity);
            go.transform.SetParent(RoomListContent);
            // Reset after parenting, because SetParent keeps the world scale and would otherwise
            // leave a canvas-dependent local scale.
            go.transform.localScale = Vector3.one;
            go.transform.Find("RoomName").GetComponent<Text>().text = roomName + (i + 1); ;
            go.transform.Find("RoomInfo").GetComponent<Text>().text = 0 + " / " + maxPlayersPerRoom;
            // Keys are unique because each index differs; Dictionary.Add throws on a duplicate
            // name.
            RoomListInfo.Add(roomName + (temp + 1), go);
            //信息按钮点击事件
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                LogFeedback("请稍等，正在加入房间\n" + roomName + (temp + 1));
                loaderAnime.StartLoaderAnimation();
                // Before Connect, or after a timeout or failure, a click only shows feedback and
                // starts the loader; nothing is joined.
                if (isConnecting)
                {
                    DestroyManager.Instance.isOnLine = true;
                    // Joins the named room if it exists, otherwise creates it with the player cap,
                    // so every client pressing the same button meets in one room.
                    PhotonNetwork.JoinOrCreateRoom(roomName + (temp + 1), new RoomOptions { MaxPlayers = (byte)maxPlayersPerRoom }, null);
                }
            });
        }
    }

    void Update()
    {
        // Both panels are checked separately, so Escape closes whichever one is active.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (controlPanel.activeInHierarchy)
            {
                closePun();
            }
            if (joinroomPanel.activeInHierarchy)
            {
                closeUIRoom();
            }
        }
        if (canConnectTime)
        {
            connectCurrentTime -= Time.deltaTime;
            // Whole seconds via "0" rounding: 29.6 remaining shows "30s".
            connectTimeText.text = connectCurrentTime.ToString("0") + "s";
            //判断游戏倒计时是否结束
            if (connectCurrentTime <= 0)
            {
                // Resets the UI and flags to the name panel state; the Photon connection and lobby
                // are left as they are.
                LogFeedback("服务器不太顺畅哦\n请重试");
                loaderAnime.StopLoaderAnimation();
                canConnectTime = false;
                connectCurrentTime = 30;
                connectTimeText.text = "";
                isConnecting = false;
                DestroyManager.Instance.isOnLine = false;
                controlPanel.SetActive(true);
                joinroomPanel.SetActive(false);
            }
        }
    }
    #region playerIandNamee信息
    /// <summary>
    /// Needs a valid name first. When already connected it goes to the lobby; otherwise
    /// ConnectUsingSettings leads to OnConnectedToMaster, which joins the lobby.
    /// </summary>
    public void Connect()
    {
        if (PlayerNameInputField.isAccordName == false)
        {
            feedbackText.text = "";
            LogFeedback("<Color=Red>请输入用户昵称</Color>");
            return;
        }
        //输入昵称正确判断
        feedbackText.text = "";
        //如果玩家启动连接我们标记这是
        isConnecting = true;

        // Restarts the countdown in full for each attempt.
        connectCurrentTime = connectMaxTime;
        connectTimeText.text = connectCurrentTime.ToString("0") + "s";
        //开始计时
        canConnectTime = true;

        //隐藏菜单画布并显示加载动画（loader  anime）
        controlPanel.SetActive(false);
        if (loaderAnime != null)
        {
            loaderAnime.StartLoaderAnimation();
        }
        if (DestroyManager.Instance.JavaIsTestOpen())
        {
            DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_online_name_click.ToString(), "name", PlayerPrefs.GetString("PlayerName", "Null"));
        }

        if (PhotonNetwork.IsConnected)
        {
            LogFeedback("连接中...");
            // #Critical, we must first and foremost connect to Photon Online Server.
            //关键，我们必须首先连接到Photon Online Server。
            //光子可用于Launcher的直接参考
            DestroyManager.Instance.isConnectBtnTimeTemp = Time.realtimeSinceStartup;
            // When already in the lobby no join callback will fire, so the lobby handler is called
            // directly to show the rooms.
            if (PhotonNetwork.InLobby)
            {
                OnJoinedLobby();
            }
            else
            {
                PhotonNetwork.JoinLobby();
            }
            //如果还没有连接，重新连接。
        }
        else
        {
            LogFeedback("连接中...");
            // #Critical, we must first and foremost connect to Photon Online Server.
            DestroyManager.Instance.isConnectBtnTimeTemp = Time.realtimeSinceStartup;
            PhotonNetwork.ConnectUsingSettings();
            PhotonNetwork.GameVersion = gameVersion;
        }
    }
    #endregion
    #region 刷新UI
    /// <summary>
    ///更新UI文本
    /// </summary>
    /// <param name="message"></param>
    void LogFeedback(string message)
    {
        // we do not assume there is a feedbackText defined.
        if (feedbackText == null)
        {
            // With no feedback Text assigned, every feedback message is dropped; otherwise the
            // whole text is replaced, so only the latest message shows.
            return;
        }

        // add new messages as a new line and at the bottom of the log.
        feedbackText.text = System.Environment.NewLine + message;
    }
    #endregion
    #region 房间显示
    /// <summary>
    /// Reached after ConnectUsingSettings; joining the lobby is what later brings the room list and
    /// OnJoinedLobby.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        LogFeedback("连接成功，请选择房间");
        PhotonNetwork.JoinLobby();
    }

    /// <summary>
    /// 连接服务器失败(Disconnected )
    /// </summary>
    /// <param name="cause"></param>
    public override void OnDisconnected(DisconnectCause cause)
    {
        LogFeedback("<Color=Red>连接失败，请重试或选择单机体验</Color> ");
        Debug.LogError("连接结果--失败：" + cause);
        // Elapsed time since the last Connect press: a press at 12.0 and a failure at 42.4 store
        // 30.4, reported as 30 after rounding.
        float connectEndTime = Time.realtimeSinceStartup;
        Debug.LogError(connectEndTime + ":当前结束时间:缓存时间:" + DestroyManager.Instance.isConnectBtnTimeTemp);
        DestroyManager.Instance.EndConnectTime = connectEndTime - DestroyManager.Instance.isConnectBtnTimeTemp;
        if (DestroyManager.Instance.JavaIsTestOpen())
        {
            DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_onlinemode_fail.ToString(), "error", cause.ToString());
            DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_onlinemode_fail.ToString(), "waitTime", "", Mathf.RoundToInt(DestroyManager.Instance.EndConnectTime));
        }

        // Same reset as the countdown timeout, plus leaving the lobby below when the client is
        // still in it.
        canConnectTime = false;
        connectCurrentTime = 30;
        connectTimeText.text = "";
        loaderAnime.StopLoaderAnimation();
        isConnecting = false;
        DestroyManager.Instance.isOnLine = false;
        controlPanel.SetActive(true);
        joinroomPanel.SetActive(false);
        if (PhotonNetwork.InLobby) { PhotonNetwork.LeaveLobby(); }//连接失败
    }

    /// <summary>
    /// 加入默认大厅(在默认的大厅中，对战将在匹配时产生隐式加入）(当前客户端已进入默认大厅。你可以开始加房间, 也可以创建房间)
    /// </summary>
    public override void OnJoinedLobby()
    {
        Debug.Log("加入大厅成功");
        // Stops the countdown before the room panel appears, so a slow lobby join cannot also hit
        // the timeout.
        loaderAnime.StopLoaderAnimation();
        canConnectTime = false;
        connectCurrentTime = 30;
        connectTimeText.text = "";
        joinroomPanel.SetActive(true);
    }

    /// <summary>
    /// 离开大厅
    /// </summary>
    public override void OnLeftLobby()
    {
        Debug.LogError("离开大厅成功");
    }

    /// <summary>
    /// 房间列表更新(比如房间有人加入\比如自己离开房间回到大厅\匿名房间有人离开房间匿)
    /// </summary>
    /// <param name="roomList"></param>
    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        // Only tracked rooms change. With a cap of 50, a count of 50 disables that button and 49
        // enables it again.
        foreach (RoomInfo r in roomList)
        {
            if (RoomListInfo.ContainsKey(r.Name))
            {
                RoomListInfo.TryGetValue(r.Name, out GameObject go);
                if (go != null)
                {
                    //显示房间人数
                    go.transform.Find("RoomInfo").GetComponent<Text>().text = r.PlayerCount + " / " + maxPlayersPerRoom;
                    //当房间人数达到上限，按钮禁用
                    if (r.PlayerCount >= maxPlayersPerRoom)
                    { go.GetComponent<Button>().interactable = false; }
                    else
                    {
                        go.GetComponent<Button>().interactable = true;
                    }
                }

            }
        }

    }
    #endregion
    #region 加入房间
    /// <summary>
    /// 加入了房间
    /// </summary>
    public override void OnJoinedRoom()
    {
        LogFeedback("成功加入房间\n正在加载樱花世界");
        // Only the client that finds itself alone in the room opens the start-of-game ad window.
        if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
        {
            ButtonSetting.Instance.Button_PlayAdsWindowOnStart();
        }
    }
    /// <summary>
    /// 加入房间失败
    /// </summary>
    /// <param name="returnCode"></param>
    /// <param name="message"></param>
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        LogFeedback("<Color=Red>进入房间失败</Color> 尝试重新进入或者返回主页");
        Debug.Log(returnCode + ":join room file：" + message);
        // Shows the name panel again; isConnecting and the connection stay untouched, so pressing
        // Connect retries through the lobby path.
        loaderAnime.StopLoaderAnimation();
        controlPanel.SetActive(true);
        joinroomPanel.SetActive(false);
    }
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        LogFeedback("<Color=Red>进入房间失败</Color> 尝试重新进入或者返回主页");
        Debug.Log(returnCode + ":join Random file：" + message);
        loaderAnime.StopLoaderAnimation();
        controlPanel.SetActive(true);
        joinroomPanel.SetActive(false);
    }
    #endregion
    #region 菜单加载界面  游戏退出

    /// <summary>
    /// 显示登录界面
    /// </summary>
    public void displayPun()
    {
        // Alpha and blocksRaycasts change together, so the hidden group is invisible and also
        // takes no clicks.
        MenuCanvasGroup.alpha = 0;
        MenuCanvasGroup.blocksRaycasts = false;
        PunCanvasGroup.alpha = 1;
        PunCanvasGroup.blocksRaycasts = true;

        controlPanel.SetActive(true);
        joinroomPanel.SetActive(false);
        feedbackText.text = "";
        if (DestroyManager.Instance.JavaIsTestOpen())
        {
            DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_onlinebtn_click.ToString());
        }
    }
    /// <summary>
    /// Returns to the main menu without touching the network connection.
    /// </summary>
    public void closePun()
    {
        MenuCanvasGroup.alpha = 1;
        MenuCanvasGroup.blocksRaycasts = true;
        PunCanvasGroup.alpha = 0;
        PunCanvasGroup.blocksRaycasts = false;
        controlPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike closePun, this also leaves the lobby and disconnects, and Photon then reports the
    /// disconnect through OnDisconnected.
    /// </summary>
    public void closeUIRoom()
    {
        MenuCanvasGroup.alpha = 1;
        MenuCanvasGroup.blocksRaycasts = true;
        PunCanvasGroup.alpha = 0;
        PunCanvasGroup.blocksRaycasts = false;
        joinroomPanel.gameObject.SetActive(false);
        PhotonNetwork.LeaveLobby();
        PhotonNetwork.Disconnect();
        feedbackText.text = "";
    }
    #endregion

    #region 随机角色名
    /// <summary>
    /// Fills the name field from DestroyManager's generator, then shakes the dice button.
    /// </summary>
    public void RandomName()
    {
        string res = DestroyManager.Instance.GetRandomName();
        playerInputName.GetComponent<InputField>().text = res;
        // Punch tweens move or rotate the button and return it to its start: 20 units up over
        // 0.2s, then a 30-degree z turn over 0.4s, each with 4 vibrations.
        diceBtn.transform.DOPunchPosition(new Vector3(0, 20, 0), 0.2f, 4);
        diceBtn.transform.DOPunchRotation(new Vector3(0, 0, -30), 0.4f, 4);
    }
    #endregion

}
