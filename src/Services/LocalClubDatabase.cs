using ClubRecommendationAlgorithm.Services.Interfaces;
using SytaTra.Services.Interfaces;

namespace SytaTra.Services
{
    /// <summary>
    /// Creates the readers of the local club database, whose classes stay internal.
    /// </summary>
    public static class LocalClubDatabase
    {
        /// <summary>
        /// Reads the whole password-protected club database, and the embedded optimal chart, at once.
        /// </summary>
        public static ILocalClubDbReaderService OpenReader(string excelClubDatabaseFileLocation, string excelClubDatabasePassword)
        {
            return new ExcelFileLocalClubDbReaderService(new EmbeddedResourceService(), excelClubDatabaseFileLocation, excelClubDatabasePassword);
        }

        public static IClubRecommendationDataService CreateClubRecommendationDataService(ILocalClubDbReaderService reader)
        {
            return new LocalClubRecommendationDataService(reader);
        }

        public static IOptimalShotDataService CreateOptimalShotDataService(ILocalClubDbReaderService reader)
        {
            return new LocalClubRecommendationDataService(reader);
        }
    }
}
