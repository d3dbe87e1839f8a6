namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// The units are in the names: m/s, degrees and rpm.
    /// </summary>
    public class OptimalModel
    {
        public double HeadSpeedMs { get; set; }
        public double AngleOfAttackDeg { get; set; }
        public double LaunchAngleDeg { get; set; }
        public double SpinRpm { get; set; }
    }
}
