namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Adds no members; the type only selects the SkillsChallenge create or update call.
    /// </summary>
    public class CompetitionSkillsChallengeParams : CompetitionBaseParams
    {
    }
}
