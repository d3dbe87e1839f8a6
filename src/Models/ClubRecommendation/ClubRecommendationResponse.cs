using System;
using System.Collections.Generic;
using ClubRecommendationAlgorithm.Models;

namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Clubs are the algorithm library's ClubModel, not this namespace's Club.
    /// </summary>
    public class ClubRecommendationResponse
    {
        public Guid SessionGuid { get; set; }
        public List<ClubModel> Clubs { get; set; }
    }
}
