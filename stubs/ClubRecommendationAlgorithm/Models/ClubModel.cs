// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
namespace ClubRecommendationAlgorithm.Models
{
    public class ClubModel
    {
        public string ReferenceId { get; set; }
        public ClubHeadModel ClubHead { get; set; }
        public ClubShaftModel ClubShaft { get; set; }
    }
}
