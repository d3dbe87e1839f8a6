namespace SytaTra.Models.Shots
{
    /// <summary>
    /// Only the new shot's string ShotId comes back.
    /// </summary>
    public class SkillsChallengeResult
    {
        public string ShotId { get; set; }
    }
}
