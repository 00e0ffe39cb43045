// Stand-in for PUN 2's PhotonNetwork, ServerSettings and the hidden PhotonHandler. No server here:
// connecting, the lobby and rooms are answered on this machine alone, the callbacks on later frames.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public static class PhotonNetwork
    {
        public static bool AutomaticallySyncScene;
        public static string GameVersion;
        public static ServerSettings PhotonServerSettings = new ServerSettings();
        public static readonly Player LocalPlayer = new Player();
        public static ClientState NetworkClientState { get; private set; } = ClientState.PeerCreated;
        public static Room CurrentRoom { get; private set; }

        private static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
        private static readonly List<object> targets = new List<object>();
        private static PhotonHandler handler;
        private static int lastViewId;

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        public static bool IsConnected => NetworkClientState != ClientState.PeerCreated && NetworkClientState != ClientState.Disconnected;
        public static bool InLobby => NetworkClientState == ClientState.JoinedLobby;
        public static bool InRoom => CurrentRoom != null;

        public static void AddCallbackTarget(object target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public static void RemoveCallbackTarget(object target)
        {
            targets.Remove(target);
        }

        public static bool ConnectUsingSettings()
        {
            if (IsConnected)
            {
                Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + NetworkClientState);
                return false;
            }
            NetworkClientState = ClientState.ConnectingToMasterServer;
            Later(() =>
            {
                NetworkClientState = ClientState.ConnectedToMasterServer;
                Call(c => c.OnConnectedToMaster());
            });
            return true;
        }

        public static void Disconnect()
        {
            if (!IsConnected || NetworkClientState == ClientState.Disconnecting)
            {
                return;
            }
            pending.Clear();
            NetworkClientState = ClientState.Disconnecting;
            Later(() =>
            {
                CurrentRoom = null;
                LocalPlayer.ActorNumber = -1;
                NetworkClientState = ClientState.Disconnected;
                Call(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        // The room list holds the open rooms of this machine: none while this client is in the lobby.
        public static bool JoinLobby()
        {
            if (NetworkClientState != ClientState.ConnectedToMasterServer)
            {
                Debug.LogError("JoinLobby() failed. Can only join a lobby while connected to the Master Server. Current state: " + NetworkClientState);
                return false;
            }
            NetworkClientState = ClientState.JoiningLobby;
            Later(() =>
            {
                NetworkClientState = ClientState.JoinedLobby;
                Call(c => c.OnJoinedLobby());
                Call(c => c.OnRoomListUpdate(new List<RoomInfo>()));
            });
            return true;
        }

        public static bool LeaveLobby()
        {
            if (!InLobby)
            {
                return false;
            }
            NetworkClientState = ClientState.ConnectedToMasterServer;
            Later(() => Call(c => c.OnLeftLobby()));
            return true;
        }

        // No other client is here, so the room never exists yet: it is created with this player alone.
        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null)
        {
            if (NetworkClientState != ClientState.ConnectedToMasterServer && NetworkClientState != ClientState.JoinedLobby)
            {
                Debug.LogError("JoinOrCreateRoom failed. Client is not on Master Server or not yet ready to call operations. Current state: " + NetworkClientState);
                return false;
            }
            NetworkClientState = ClientState.Joining;
            Later(() =>
            {
                LocalPlayer.ActorNumber = 1;
                CurrentRoom = new Room(roomName, roomOptions) { MasterClientId = 1 };
                CurrentRoom.Players[1] = LocalPlayer;
                NetworkClientState = ClientState.Joined;
                Call(c => c.OnCreatedRoom());
                Call(c => c.OnJoinedRoom());
            });
            return true;
        }

        public static void LoadLevel(string levelName)
        {
            // Only this machine loads the scene here; in PUN, with AutomaticallySyncScene set, a
            // level the master client loads is also loaded by the other clients in the room.
            SceneManager.LoadScene(levelName);
        }

        // Clones the Resources prefab inactive, makes its PhotonViews this player's (so Awake already
        // sees Owner and InstantiationData), then activates it.
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            // The group argument is not read here; in PUN it puts the new object's views into that
            // interest group.
            if (CurrentRoom == null)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + NetworkClientState);
                return null;
            }
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
                return null;
            }
            bool active = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
            prefab.SetActive(active);
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.ViewID = LocalPlayer.ActorNumber * 1000 + ++lastViewId;
                view.OwnerActorNr = LocalPlayer.ActorNumber;
                view.InstantiationData = data;
            }
            go.SetActive(active);
            return go;
        }

        public static void Destroy(GameObject targetGo)
        {
            // In PUN this removes the object for every client in the room and refuses, with a
            // logged error, an object this client may not destroy; here it is a local
            // Object.Destroy with no such check.
            UnityEngine.Object.Destroy(targetGo);
        }

        private static void Later(Action answer)
        {
            if (handler == null)
            {
                GameObject go = new GameObject("PhotonMono");
                UnityEngine.Object.DontDestroyOnLoad(go);
                handler = go.AddComponent<PhotonHandler>();
            }
            pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
        }

        // Runs the answers queued on earlier frames (called by PhotonHandler.Update).
        internal static void Dispatch()
        {
            while (pending.Count > 0 && pending[0].Key < Time.frameCount)
            {
                Action answer = pending[0].Value;
                pending.RemoveAt(0);
                answer();
            }
        }

        private static void Call(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (object target in targets.ToArray())
            {
                if (target is MonoBehaviourPunCallbacks c && c != null)
                {
                    try
                    {
                        callback(c);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    public class PhotonHandler : MonoBehaviour
    {
        private void Update()
        {
            PhotonNetwork.Dispatch();
        }
    }
}
