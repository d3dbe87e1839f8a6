using ClubRecommendationAlgorithm;

namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Head, shaft and grip are separate parts, each with its own Id and SKU.
    /// </summary>
    public class Club
    {
        public string Id { get; set; }
        public string SKU { get; set; }
        public int? YearManufactured { get; set; }
        public string Brand { get; set; }
        public ClubClass ClubClass { get; set; }
        public Clubhead Clubhead { get; set; }
        public Shaft Shaft { get; set; }
        public Grip Grip { get; set; }
    }
}
