using System;
using System.Collections.Generic;
using ClubRecommendationAlgorithm.Models;

namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Pairs the gamer's input with the clubs held for that session.
    /// </summary>
    public class SessionModel
    {
        public Guid SessionGuid { get; set; }
        public GamerInput GamerInput { get; set; }
        public List<ClubModel> Clubs { get; set; }
    }
}
