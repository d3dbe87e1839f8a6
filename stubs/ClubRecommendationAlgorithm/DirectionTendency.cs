// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
namespace ClubRecommendationAlgorithm
{
    public enum DirectionTendency
    {
        Straight,
        Draw,
        Fade
    }
}
