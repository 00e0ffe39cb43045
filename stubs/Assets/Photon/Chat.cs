// Stand-in for Photon Chat (Photon.Chat). No chat server here: the client answers on this machine
// alone; connecting, subscribing and publishing are answered through the listener on a later Service().
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Chat
{
    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
        void OnUserSubscribed(string channel, string user);
        void OnUserUnsubscribed(string channel, string user);
    }

    /// <summary>
    /// Photon's ChatState has more values, such as those for the name server and authentication;
    /// this stub never sets them.
    /// </summary>
    public enum ChatState
    {
        Uninitialized,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }

    public enum ChatDisconnectCause
    {
        None,
        DisconnectByClientLogic
    }

    // Declared only here (not in Photon.Realtime too), so UIChat finds one AuthenticationValues.
    public class AuthenticationValues
    {
        public string UserId { get; set; }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }
    }

    public class ChatAppSettings
    {
        public string AppId;
        public string AppVersion;
    }

    public class ChatClient
    {
        private readonly IChatClientListener listener;
        private readonly Queue<Action> answers = new Queue<Action>();
        private readonly HashSet<string> channels = new HashSet<string>();

        public string ChatRegion { get; set; } = "EU";
        public AuthenticationValues AuthValues { get; set; }
        public ChatState State { get; private set; }
        public string UserId => AuthValues != null ? AuthValues.UserId : null;

        /// <summary>
        /// The protocol argument is ignored in this stub, while Photon's ChatClient builds its
        /// connection with it.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State == ChatState.ConnectingToFrontEnd || State == ChatState.ConnectedToFrontEnd)
            {
                return false;
            }
            if (authValues != null)
            {
                AuthValues = authValues;
            }
            SetState(ChatState.ConnectingToFrontEnd);
            answers.Enqueue(() =>
            {
                SetState(ChatState.ConnectedToFrontEnd);
                listener.OnConnected();
            });
            return true;
        }

        public bool ConnectUsingSettings(ChatAppSettings appSettings)
        {
            return Connect(appSettings.AppId, appSettings.AppVersion, AuthValues);
        }

        // Delivers the answers that were pending when it was called; new ones wait for the next call.
        public void Service()
        {
            for (int n = answers.Count; n > 0 && answers.Count > 0; n--)
            {
                answers.Dequeue()();
            }
        }

        public bool Subscribe(string[] channelNames)
        {
            if (State != ChatState.ConnectedToFrontEnd || channelNames == null || channelNames.Length == 0)
            {
                return false;
            }
            answers.Enqueue(() =>
            {
                channels.UnionWith(channelNames);
                // Every channel is reported as subscribed here, while with Photon's server a
                // result in this array can be false.
                listener.OnSubscribed(channelNames, Array.ConvertAll(channelNames, c => true));
            });
            return true;
        }

        // The only subscriber here is this client, so the message comes back to it alone.
        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook = false)
        {
            if (State != ChatState.ConnectedToFrontEnd || !channels.Contains(channelName))
            {
                return false;
            }
            string sender = UserId;
            answers.Enqueue(() => listener.OnGetMessages(channelName, new[] { sender }, new[] { message }));
            return true;
        }

        public void Disconnect(ChatDisconnectCause cause = ChatDisconnectCause.DisconnectByClientLogic)
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting)
            {
                return;
            }
            answers.Clear();
            channels.Clear();
            SetState(ChatState.Disconnecting);
            answers.Enqueue(() =>
            {
                SetState(ChatState.Disconnected);
                listener.OnDisconnected();
            });
        }

        private void SetState(ChatState state)
        {
            State = state;
            listener.OnChatStateChange(state);
        }
    }
}
