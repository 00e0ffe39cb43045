// Stand-in for PUN 2's PhotonView, MonoBehaviourPun, MonoBehaviourPunCallbacks, IPunObservable,
// PhotonStream and PhotonMessageInfo. Only this machine's player is in a room here.
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        // Set only by PhotonNetwork.Instantiate; not serialized, so any other view has none (null).
        [field: System.NonSerialized]
        public object[] InstantiationData { get; set; }
        internal int OwnerActorNr;

        // A scene view (no owner set) belongs to the room's master client; outside a room there is none.
        public Player Owner
        {
            get
            {
                Room room = PhotonNetwork.CurrentRoom;
                return room == null ? null : room.GetPlayer(OwnerActorNr != 0 ? OwnerActorNr : room.MasterClientId);
            }
        }

        public bool IsMine => Owner == PhotonNetwork.LocalPlayer;
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable()
        {
            PhotonNetwork.AddCallbackTarget(this);
        }

        public virtual void OnDisable()
        {
            PhotonNetwork.RemoveCallbackTarget(this);
        }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    // Observed components are serialized only towards other clients; none are here, so PUN never calls it.
    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonStream
    {
    }

    public struct PhotonMessageInfo
    {
    }
}
