using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Needs a CourseGuid and a TrackingID in addition to the token.
    /// </summary>
    public class StartPlaySessionParams
    {
        public Guid AuthorizationToken { get; set; }
        public string TrackingID { get; set; }
        public Guid CourseGuid { get; set; }
    }
}
