// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
namespace ClubRecommendationAlgorithm.Models
{
    public class ClubShaftModel
    {
        public ShaftFlex Flex { get; set; }
        public string ReferenceId { get; set; }
    }
}
