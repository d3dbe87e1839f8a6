// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
namespace ClubRecommendationAlgorithm.Models
{
    public class AvgLaunchAngleSpinRate
    {
        public AvgLaunchAngleSpinRate(double? launchAngle, double? spinRate)
        {
            LaunchAngle = launchAngle;
            SpinRate = spinRate;
        }

        public double? LaunchAngle { get; }
        public double? SpinRate { get; }
    }
}
