using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Unlike joining, leaving a league needs no JoinCode.
    /// </summary>
    public class LeagueLeaveParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid LeagueGuid { get; set; }
        public int UserId { get; set; }
    }
}
