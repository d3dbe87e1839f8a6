using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Its SeasonGuid can be passed to GetFullSeasonAsync and to the leaderboard call.
    /// </summary>
    public class League
    {
        public Guid LeagueGuid { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string JoinCode { get; set; }
        public string ApplicationCode { get; set; }
        public Guid SeasonGuid { get; set; }
    }
}
