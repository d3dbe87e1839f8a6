using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Each OptimalModel pairs a head speed and angle of attack with a launch angle and spin.
    /// </summary>
    public class GetOptimalsResponse
    {
        public List<OptimalModel> Optimals { get; set; }
    }
}
