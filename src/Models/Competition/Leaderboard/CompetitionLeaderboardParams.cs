using System;

namespace SytaTra.Models.Competition.Leaderboard
{
    /// <summary>
    /// Carries no authorization token, unlike most competition param types.
    /// </summary>
    public class CompetitionLeaderboardParams
    {
        public int UserID { get; set; }
        public Guid CompetitionGuid { get; set; }
        public int ResultSize { get; set; }
        public string ResultType { get; set; }
        public bool UserAvatars { get; set; }
    }
}
