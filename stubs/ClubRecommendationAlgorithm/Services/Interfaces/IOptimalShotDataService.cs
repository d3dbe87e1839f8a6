// Stand-in for the maker's ClubRecommendationAlgorithm package, which no registry serves:
// only the members that the library calls.
using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Models;

namespace ClubRecommendationAlgorithm.Services.Interfaces
{
    public interface IOptimalShotDataService
    {
        ValueTask<OptimalShot> GetOptimalShotAsync(double headSpeedMps, double angleOfAttackDeg);
    }
}
