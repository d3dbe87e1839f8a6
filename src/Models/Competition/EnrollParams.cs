using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Same token, competition and user as CompleteParams, but without a score.
    /// </summary>
    public class EnrollParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid CompetitionGuid { get; set; }
        public int UserID { get; set; }
    }
}
