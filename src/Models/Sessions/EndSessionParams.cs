using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// SessionID takes the SessionGuid from StartSessionAsync, as Program does.
    /// </summary>
    public class EndSessionParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
    }
}
