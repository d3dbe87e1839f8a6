namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Adds no members; the type only selects the ClosestToThePin create or update call.
    /// </summary>
    public class CompetitionClosestToThePinParams : CompetitionBaseParams
    {
    }
}
