// Stand-in for Photon Realtime (Photon.Realtime): players, rooms, settings. No server here: the rooms
// are the ones this machine makes (see PhotonNetwork).
using System.Collections.Generic;
using Photon.Chat;

namespace Photon.Realtime
{
    public enum ClientState
    {
        PeerCreated,
        ConnectingToMasterServer,
        ConnectedToMasterServer,
        JoiningLobby,
        JoinedLobby,
        Joining,
        Joined,
        Disconnecting,
        Disconnected
    }

    public enum DisconnectCause
    {
        None,
        DisconnectByClientLogic
    }

    public class Player
    {
        public string NickName { get; set; } = "";
        public int ActorNumber { get; internal set; } = -1;
    }

    public class RoomInfo
    {
        public string Name { get; protected set; }
        public byte MaxPlayers { get; protected set; }
        public virtual int PlayerCount { get; protected set; }
    }

    public class Room : RoomInfo
    {
        public Dictionary<int, Player> Players = new Dictionary<int, Player>();
        public int MasterClientId { get; internal set; }
        public override int PlayerCount => Players.Count;

        public Room(string roomName, RoomOptions options)
        {
            Name = roomName;
            MaxPlayers = options != null ? options.MaxPlayers : (byte)0;
        }

        public Player GetPlayer(int id)
        {
            Players.TryGetValue(id, out Player player);
            return player;
        }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
    }

    public class TypedLobby
    {
    }

    public class AppSettings
    {
        public string AppIdChat = "";
        public string AppVersion = "";

        // Real PUN declares this as an extension in Photon.Chat; declared once here so UIChat (which
        // imports Photon.Realtime and Photon.Chat) finds it without ambiguity.
        public ChatAppSettings GetChatSettings()
        {
            return new ChatAppSettings { AppId = AppIdChat, AppVersion = AppVersion };
        }
    }
}
