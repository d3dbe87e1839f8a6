namespace SytaTra.Enums.ClubRecommendation
{
    /// <summary>
    /// Position on the face for a TestShot; Center is the default value.
    /// </summary>
    public enum StrikePositionType
    {
        Center,
        Heel,
        Toe
    }
}
