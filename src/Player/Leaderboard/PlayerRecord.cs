/*
 * Username and score pair, set only in the constructor because both setters are private.
 */
namespace Player.Leaderboard
{
    public class PlayerRecord
    {
        public PlayerRecord(string username, int score)
        {
            Username = username;
            Score = score;
        }

        public string Username { get; private set; }

        public int Score { get; private set; }
    }
}
