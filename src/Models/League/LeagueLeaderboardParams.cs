using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has no authorization token; the season is chosen by SeasonGuid.
    /// </summary>
    public class LeagueLeaderboardParams
    {
        public Guid SeasonGuid { get; set; }
        public string ResultType { get; set; }
        public bool UserAvatar { get; set; }
        public int UserId { get; set; }
        public int ResultSize { get; set; }
    }
}
