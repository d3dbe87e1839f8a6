namespace SytaTra.Models.League
{
    /// <summary>
    /// Has no score field, so ordering rests on Rank alone.
    /// </summary>
    public class LeagueLeaderboardEntry
    {
        public int Rank { get; set; }
        public int UserId { get; set; }
    }
}
