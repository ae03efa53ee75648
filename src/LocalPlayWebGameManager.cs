using ExitGames.Client.Photon;
using Photon.Pun;

public class LocalPlayWebGameManager : PunCallbackSingleton<LocalPlayWebGameManager>
{
    private void Awake()
    {
        instance = this;
    }

    // A null value removes the property from the room.
    public void SetRoomProperty(string key, object value)
    {
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { key, value } });
    }
}
