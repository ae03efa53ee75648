/*
 * Treats the Photon master client as the host, through one shared instance.
 */
using Photon.Pun;

public class GameDataHelper
{
    public static readonly GameDataHelper Instance = new GameDataHelper();

    public bool IsHost()
    {
        return PhotonNetwork.IsMasterClient;
    }
}
