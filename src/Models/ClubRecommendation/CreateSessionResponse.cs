using System;

namespace SytaTra.Models.ClubRecommendation
{
    /// <summary>
    /// Only the new session's Guid comes back.
    /// </summary>
    public class CreateSessionResponse
    {
        public Guid SessionGuid { get; set; }
    }
}
