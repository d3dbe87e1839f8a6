// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Models;

namespace ClubRecommendationAlgorithm.Services.Interfaces
{
    public interface IClubRecommendationDataService
    {
        ValueTask<IReadOnlyDictionary<string, AvgLaunchAngleSpinRate>> GetAvgLaunchAnglesAndSpinRatesAsync(IEnumerable<string> clubReferenceIds);
        ValueTask<IEnumerable<ClubModel>> GetClubCandidatesAsync(GamerInput gamerInput, IEnumerable<DirectionTendency> desiredDirectionTendencies, IEnumerable<HandicapRange> acceptableHandicapRanges);
        ValueTask<string> GetClubHeadReferenceIdAsync(string clubReferenceId);
    }
}
