namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Tournament is the zero value, so it is the default for an unset GameType.
    /// </summary>
    public enum GameType
    {
        Tournament,
        SkillsChallenge,
        ClosestToThePin,
        LongestDrive
    }
}
