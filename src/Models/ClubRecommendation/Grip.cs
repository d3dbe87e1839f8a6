namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Weight is nullable with no unit stated, unlike Shaft.StatedWeight_g.
    /// </summary>
    public class Grip
    {
        public string Id { get; set; }
        public string SKU { get; set; }
        public string ClubBrand { get; set; }
        public string Brand { get; set; }
        public string GripModel { get; set; }
        public double? Weight { get; set; }
    }
}
