namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Url is kept as a plain string and is not checked as a URI.
    /// </summary>
    public class ClubImageModel
    {
        public string Url { get; set; }
    }
}
