using System.Collections.Generic;
using ClubRecommendationAlgorithm;
using SytaTra.Enums.ClubRecommendation;

namespace SytaTra.Models.ClubRecommendation
{
    public class Shaft
    {
        public string Id { get; set; }
        public string SKU { get; set; }
        public string ClubBrand { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public double? StatedWeight_g { get; set; }
        public string Material { get; set; }
        /// <summary>
        /// Flex is not nullable, so if it is never set it takes the enum's zero value.
        /// </summary>
        public ShaftFlex Flex { get; set; }
        /// <summary>
        /// Lists start empty; a shaft may carry several kickpoint and torque values.
        /// </summary>
        public List<Kickpoint> Kickpoint { get; set; } = new List<Kickpoint>();
        public List<Torque> Torque { get; set; } = new List<Torque>();
    }
}
