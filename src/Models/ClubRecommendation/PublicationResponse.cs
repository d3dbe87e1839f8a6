using System;

namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Version is kept as a string and is never parsed here.
    /// </summary>
    public class PublicationResponse
    {
        public string Version { get; set; }
        public DateTime PublishedOn { get; set; }
    }
}
