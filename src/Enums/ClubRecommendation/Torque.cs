namespace SytaTra.Enums.ClubRecommendation
{
    /// <summary>
    /// Shaft.Torque holds a list of these; Low is the zero default.
    /// </summary>
    public enum Torque
    {
        Low,
        Mid,
        High
    }
}
