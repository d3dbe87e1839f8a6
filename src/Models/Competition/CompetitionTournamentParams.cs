namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Adds no members; the type only selects the Tournament create or update call.
    /// </summary>
    public class CompetitionTournamentParams : CompetitionBaseParams
    {
    }
}
