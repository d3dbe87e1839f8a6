// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
namespace ClubRecommendationAlgorithm.Models
{
    public class ClubHeadModel
    {
        public string Brand { get; set; }
        public string Model { get; set; }
        public string ReferenceId { get; set; }
        public double? StatedLoft { get; set; }
    }
}
