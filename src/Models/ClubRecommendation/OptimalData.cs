namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// All fields are nullable; head speed and angle are ints here but doubles in OptimalModel.
    /// </summary>
    public class OptimalData
    {
        public int? AngleOfAttack { get; set; }
        public int? HeadSpeed { get; set; }
        public double? LaunchAngle { get; set; }
        public double? Spin { get; set; }
    }
}
