using System;
using SytaTra.Models.Competition;

namespace SytaTra.Models.Competition.Public
{
    /// <summary>
    /// GameType defaults to Tournament. Note the capital B in UseCachedLeaderBoard, unlike the
    /// other param types.
    /// </summary>
    public class PublicCompetitionParams
    {
        public Guid AuthorizationToken { get; set; }
        public GameType GameType { get; set; }
        public string ApplicationType { get; set; }
        public string ApplicationCode { get; set; }
        public bool GetExpiredCompetitions { get; set; }
        public bool LoadCompetitionImages { get; set; }
        public DateTime BeginDate { get; set; }
        public bool UseCachedLeaderBoard { get; set; }
    }
}
