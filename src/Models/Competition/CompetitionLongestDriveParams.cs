namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Adds no members; the type only selects the LongestDrive create or update call.
    /// </summary>
    public class CompetitionLongestDriveParams : CompetitionBaseParams
    {
    }
}
