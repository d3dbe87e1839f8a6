using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Score is a double and UserID an int, unlike the Guid ids.
    /// </summary>
    public class CompleteParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid CompetitionGuid { get; set; }
        public int UserID { get; set; }
        public double Score { get; set; }
    }
}
