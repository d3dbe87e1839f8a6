using SytaTra.Enums.ClubRecommendation;

namespace SytaTra.Models.ClubRecommendation
{
    public class TestShot
    {
        public string ClubHeadId { get; set; }
        /// <summary>
        /// Measured values are nullable; StrikePosition is Center when not set.
        /// </summary>
        public StrikePositionType StrikePosition { get; set; }
        public string BallMeasurementSource { get; set; }
        public double? LaunchAngle_deg { get; set; }
        public double? TotalSpin_rpm { get; set; }
        public double? Loft_deg { get; set; }
    }
}
