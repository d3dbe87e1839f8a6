// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
namespace ClubRecommendationAlgorithm.Extensions
{
    public static class UnitConversionExtensions
    {
        public static double MetersPerSecondToMilesPerHour(this double metersPerSecond)
        {
            return metersPerSecond * 2.2369362920544;
        }
    }
}
