namespace SytaTra.Models.Competition.Leaderboard
{
    /// <summary>
    /// One row; Rank is carried as given and nothing here derives it from Score.
    /// </summary>
    public class CompetitionLeaderboardResult
    {
        public int Rank { get; set; }
        public int UserID { get; set; }
        public double Score { get; set; }
    }
}
