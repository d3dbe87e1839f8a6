namespace SytaTra.Enums.ClubRecommendation
{
    /// <summary>
    /// Shaft.Kickpoint holds a list of these, so one shaft can carry several.
    /// </summary>
    public enum Kickpoint
    {
        Low,
        Mid,
        High
    }
}
