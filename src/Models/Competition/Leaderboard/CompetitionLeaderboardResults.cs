using System;
using System.Collections.Generic;

namespace SytaTra.Models.Competition.Leaderboard
{
    /// <summary>
    /// CompetitionGuid ties the Results list back to the competition that was asked for.
    /// </summary>
    public class CompetitionLeaderboardResults
    {
        public Guid CompetitionGuid { get; set; }
        public List<CompetitionLeaderboardResult> Results { get; set; }
    }
}
