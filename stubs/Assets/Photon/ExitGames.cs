// Stand-in for the ExitGames.Client.Photon types the game names (Photon's transport library).
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp,
        Tcp
    }

    public enum DebugLevel
    {
        OFF,
        ERROR,
        WARNING,
        INFO,
        ALL
    }
}

// Imported by timeAward; it takes nothing from it.
namespace ExitGames.Client.Photon.StructWrapping
{
}
