// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
namespace ClubRecommendationAlgorithm
{
    public enum HandicapRange
    {
        LowFrom0To10,
        From11To15,
        From16To20,
        HighBogeyPlus20
    }
}
