using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Not the same type as Sessions.Pro.ListSessionsResponse, which holds PerformanceSessionModel
    /// entries.
    /// </summary>
    public class ListSessionsResponse
    {
        public List<SessionModel> Sessions { get; set; }
    }
}
