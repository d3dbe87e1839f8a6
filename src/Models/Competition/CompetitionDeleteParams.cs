using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// A delete needs only the token and the competition Guid.
    /// </summary>
    public class CompetitionDeleteParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid CompetitionGuid { get; set; }
    }
}
