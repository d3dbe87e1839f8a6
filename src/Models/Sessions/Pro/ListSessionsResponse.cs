using System.Collections.Generic;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    /// Not the same type as ClubRecommendation.ListSessionsResponse despite the shared name.
    /// </summary>
    public class ListSessionsResponse
    {
        public List<PerformanceSessionModel> Sessions { get; set; }
    }
}
