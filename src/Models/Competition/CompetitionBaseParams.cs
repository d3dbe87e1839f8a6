using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Shared by the four competition create and update param types. Nothing here checks that
    /// BeginDate precedes EndDate.
    /// </summary>
    public abstract class CompetitionBaseParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid CompetitionGuid { get; set; }
        public string Name { get; set; }
        public string CompetitionCode { get; set; }
        public string ApplicationType { get; set; }
        public string ApplicationCode { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
