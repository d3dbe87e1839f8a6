using System;

namespace SytaTra.Models.Shots
{
    /// <summary>
    /// Needs the SessionGuid from StartSessionAsync, as Program passes it.
    /// </summary>
    public class ShotPlayParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
    }
}
