/*
 * Holds username and score records in a list that starts empty and cannot be replaced from
 * outside.
 */
namespace Player.Leaderboard
{
    using System.Collections.Generic;

    public class LocalLeaderBoard
    {
        public LocalLeaderBoard()
        {
            PlayerRecords = new List<PlayerRecord>();
        }

        public List<PlayerRecord> PlayerRecords { get; private set; }
    }
}
