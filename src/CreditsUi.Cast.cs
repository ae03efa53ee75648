/*
 * Fills _creditsCastNames with one role and name per leaderboard entry and shares the result
 * through the Photon room. Unless regenerate is set, an existing cast is kept; failing that, a
 * cast the host stored in the room is copied. Only with neither, or with regenerate set, is a new
 * cast built, and only the host publishes it. With no entries the cast is empty and the host
 * publishes an empty array.
 */
using System.Collections.Generic;
using Photon.Pun;

public partial class CreditsUi
{
    private void GenerateCastCreditInfo(List<LeaderboardEntry> entries, bool displayScores, bool regenerate)
    {
        if (!regenerate)
        {
            if (_creditsCastNames.Count > 0)
                return;

            // The room carries the host's cast as role, name pairs, so every screen shows the same
            // roles.
            if (PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue("credits_ui_cast", out object roomCast))
            {
                string[] rolesAndNames = (string[])roomCast;
                // Pairs are read two at a time, and an odd leftover entry is skipped.
                for (int i = 0; i + 1 < rolesAndNames.Length; i += 2)
                    _creditsCastNames.Add(new CreditsCast { role = rolesAndNames[i], name = rolesAndNames[i + 1] });
                return;
            }
        }

        _creditsCastNames.Clear();
        List<string> titles = GenerateTitles(entries.Count, displayScores);
        string[] castForRoom = new string[entries.Count * 2];
        for (int i = 0; i < entries.Count; i++)
        {
            // With scores shown, a name reads as "Ana - 1000".
            string castName = displayScores ? $"{entries[i].name} - {entries[i].score}" : entries[i].name;
            _creditsCastNames.Add(new CreditsCast { role = titles[i], name = castName });
            castForRoom[i * 2] = titles[i];
            castForRoom[i * 2 + 1] = castName;
        }

        if (GameDataHelper.Instance.IsHost())
        {
            PunCallbackSingleton<LocalPlayWebGameManager>.Instance.SetRoomProperty("credits_ui_cast", castForRoom);
        }
    }
}
