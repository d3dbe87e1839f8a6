using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Needs only the token and the competition Guid to start a session.
    /// </summary>
    public class StartCompeteSessionParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid CompetitionGuid { get; set; }
    }
}
