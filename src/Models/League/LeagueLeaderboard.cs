using System;
using System.Collections.Generic;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Entries hold only rank and user; no score is carried, unlike competition leaderboards.
    /// </summary>
    public class LeagueLeaderboard
    {
        public Guid SeasonGuid { get; set; }
        public List<LeagueLeaderboardEntry> Entries { get; set; }
    }
}
