using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Fetches one competition by Guid; both flags default to false.
    /// </summary>
    public class CompetitionParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid CompetitionGuid { get; set; }
        public bool LoadCompetitionImage { get; set; }
        public bool UseCachedLeaderboard { get; set; }
    }
}
