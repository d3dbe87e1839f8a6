namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// The brand is identified by Name only; no Id is carried.
    /// </summary>
    public class ClubBrandModel
    {
        public string Name { get; set; }
    }
}
