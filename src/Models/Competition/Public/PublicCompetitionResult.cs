using System;
using SytaTra.Models.Competition;

namespace SytaTra.Models.Competition.Public
{
    /// <summary>
    /// GetCompetition, GetPublicCompetitions and GetPrivateCompetition all return this one shape,
    /// so public and private results look the same.
    /// </summary>
    public class PublicCompetitionResult
    {
        public Guid CompetitionGuid { get; set; }
        public string Name { get; set; }
        public GameType GameType { get; set; }
        public string CompetitionCode { get; set; }
        public string ApplicationType { get; set; }
        public string ApplicationCode { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
