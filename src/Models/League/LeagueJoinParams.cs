using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Carries both LeagueGuid and JoinCode; UserId is an int.
    /// </summary>
    public class LeagueJoinParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid LeagueGuid { get; set; }
        public string JoinCode { get; set; }
        public int UserId { get; set; }
    }
}
