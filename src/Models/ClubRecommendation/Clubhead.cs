using System.Collections.Generic;
using ClubRecommendationAlgorithm;

namespace SytaTra.Models.ClubRecommendation
{
    public class Clubhead
    {
        public string Id { get; set; }
        public string SKU { get; set; }
        public int? YearManufactured { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string ClubFamily { get; set; }
        public string ClubType { get; set; }
        /// <summary>
        /// A null availability flag means unknown, which is not the same as false.
        /// </summary>
        public bool? IsAvailableLeftHanded { get; set; }
        public bool? IsAvailableRightHanded { get; set; }
        public double? StatedLoft { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so they can be enumerated without a check
        /// unless something sets them to null.
        /// </summary>
        public List<HandicapRange> TargetHandicapRangeList { get; set; } = new List<HandicapRange>();
        public List<DirectionTendency> DirectionTendencyList { get; set; } = new List<DirectionTendency>();
    }
}
