using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// SessionID takes the SessionGuid that StartCompeteSessionAsync returned.
    /// </summary>
    public class EndCompeteSessionParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
    }
}
