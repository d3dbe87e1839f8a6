/*
 * Declares synchronous, read-only collections of optimal data, test shots, clubs, shafts and
 * clubheads, plus a collection of error strings.
 */
using System.Collections.Generic;
using SytaTra.Models.ClubRecommendation;

namespace SytaTra.Services.Interfaces
{
    public interface ILocalClubDbReaderService
    {
        IReadOnlyCollection<string> GetAllErrors();
        IReadOnlyCollection<OptimalData> GetOptimalData();
        IReadOnlyCollection<TestShot> GetTestShots();
        IReadOnlyCollection<Club> GetClubs();
        IReadOnlyCollection<Shaft> GetShafts();
        IReadOnlyCollection<Clubhead> GetClubheads();
    }
}
