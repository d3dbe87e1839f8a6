using System.Collections.Generic;
using ClubRecommendationAlgorithm.Models;

namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Uses the same ClubModel type as ClubRecommendationResponse.
    /// </summary>
    public class SearchClubsResponse
    {
        public List<ClubModel> Clubs { get; set; }
    }
}
