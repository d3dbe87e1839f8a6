namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Search criteria as plain strings; no matching rule is set here.
    /// </summary>
    public class SearchClubsRequest
    {
        public string Brand { get; set; }
        public string Model { get; set; }
    }
}
