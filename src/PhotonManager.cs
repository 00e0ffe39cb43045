using Photon.Pun;
using Photon.Pun.UtilityScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Realtime;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif

public class PhotonManager : MonoBehaviourPunCallbacks
{

    public Text _CurrentPlayerText;//当前玩家信息
    public Text _ConnectTime;//连接到服务器参数

    void Awake()
    {
        if (DestroyManager.Instance.isOnLine)
        {
            float connectEndTime = Time.realtimeSinceStartup;

            DestroyManager.Instance.ConnectTime = connectEndTime - DestroyManager.Instance.isConnectBtnTimeTemp;
            if (DestroyManager.Instance.isDebug)
            {
                _ConnectTime.text = "连接时间:" + DestroyManager.Instance.ConnectTime;
            }
            if (DestroyManager.Instance.JavaIsTestOpen())
            {
                DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_onlinemode_success.ToString(), "waitTime", "", Mathf.RoundToInt(DestroyManager.Instance.ConnectTime));
            }




            UpdateRoomPlayerLength(PhotonNetwork.CurrentRoom.PlayerCount);
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        Debug.LogError("有玩家离开房间 " + otherPlayer.NickName + ":当前房间人数:" + PhotonNetwork.CurrentRoom.PlayerCount);
        //退出房间需要更新房间人数
        UpdateRoomPlayerLength(PhotonNetwork.CurrentRoom.PlayerCount);
    }
    /// <summary>
    /// 玩家进入房间
    /// </summary>
    /// <param name="newPlayer"></param>
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        Debug.LogError("有玩家加入房间 ：" + newPlayer.NickName + ":当前房间人数:" + PhotonNetwork.CurrentRoom.PlayerCount);
        UpdateRoomPlayerLength(PhotonNetwork.CurrentRoom.PlayerCount);
    }
    /// <summary>
    /// 更新房间人数
    /// </summary>
    /// <param name="playerCount"></param>
    public void UpdateRoomPlayerLength(int playerCount)
    {
        if (_CurrentPlayerText)
        {
            _CurrentPlayerText.text = "房间人数：" + PhotonNetwork.CurrentRoom.PlayerCount + "/" + PhotonNetwork.CurrentRoom.MaxPlayers;
        }
    }

    #region unity网络
    /// <summary>
    /// 断开连接
    /// </summary>
    /// <param name="cause"></param>
    public override void OnDisconnected(DisconnectCause cause)
    {
        //掉线原因处理:手机没网了：原因是 DisconnectByClientLogic
        Debug.LogError("Server DisConnect ：" + cause.ToString());
        float connectEndTime = Time.realtimeSinceStartup;
        DestroyManager.Instance.EndConnectTime = connectEndTime - DestroyManager.Instance.isConnectBtnTimeTemp;
        if (DestroyManager.Instance.JavaIsTestOpen())
        {
            DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_play_game.ToString(), "playTime", "", Mathf.RoundToInt(DestroyManager.Instance.EndConnectTime));
        }
        DestroyManager.Instance.isOnLine = false;
        ButtonSetting.Instance.ButtonTitle();
        UIChat.instance.DisConnectChat();

    }
    #endregion
    #region 游戏暂停和屏幕关闭
    void OnApplicationPause(bool pause)
    {
        Debug.LogError("MSG--玩家OnApplicationPause触发 :" + pause);
        if (pause == true)
        {
            //游戏时长处理：
            float connectEndTime = Time.realtimeSinceStartup;

            float SendTime = connectEndTime - DestroyManager.Instance.isConnectBtnTimeTemp;
            Debug.LogError(SendTime + ":要发送的时间：：：：" + connectEndTime + ":当前OnApplicationPause钟结束时间:缓存时间:" + DestroyManager.Instance.isConnectBtnTimeTemp);
            if (DestroyManager.Instance.JavaIsTestOpen())
            {
                DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_play_game.ToString(), "playTime", "", Mathf.RoundToInt(SendTime));
            }
            PlayerPrefs.SetString(DestroyManager.Instance.CanSend, "True");//记录本地不会导致平台无法记录玩家上次游戏时长
            PlayerPrefs.SetFloat(DestroyManager.Instance.SendTime, (float)SendTime);
        }
        else
        {
            DestroyManager.Instance.isConnectBtnTimeTemp = Time.realtimeSinceStartup;
            PlayerPrefs.SetString(DestroyManager.Instance.CanSend, "False");//记录本地不会导致平台无法记录玩家上次游戏时长
            PlayerPrefs.SetFloat(DestroyManager.Instance.SendTime, (float)0f);
        }
    }
    #endregion
    void OnApplicationQuit()
    {
        Debug.LogError("MSG--玩家退出OnApplicationQuit");
    }
    private void OnDestroy()
    {
        Debug.LogError("MSG--玩家杀进程OnDestroy");
    }
}
