using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Looks the competition up by CompetitionCode rather than Guid, unlike CompetitionParams.
    /// </summary>
    public class PrivateCompetitionParams
    {
        public Guid AuthorizationToken { get; set; }
        public string CompetitionCode { get; set; }
        public bool LoadCompetitionImage { get; set; }
        public bool UseCachedLeaderboard { get; set; }
    }
}
