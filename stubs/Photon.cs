// Stand-in for the Photon network client: one room in this process. A property set to null is
// removed from the room, as the server does.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}

namespace Photon.Realtime
{
    public class Room
    {
        public Hashtable CustomProperties { get; } = new Hashtable();

        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            foreach (KeyValuePair<object, object> property in propertiesToSet)
            {
                if (property.Value == null)
                    CustomProperties.Remove(property.Key);
                else
                    CustomProperties[property.Key] = property.Value;
            }
            return true;
        }
    }
}

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        // Settable here, so a run or a test can play a screen that is not the host.
        public static bool IsMasterClient { get; set; } = true;
        public static Room CurrentRoom { get; } = new Room();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
    }
}
