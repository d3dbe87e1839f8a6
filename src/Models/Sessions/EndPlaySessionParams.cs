using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Ends a play session; SessionID takes StartPlaySessionResult.SessionGuid.
    /// </summary>
    public class EndPlaySessionParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
    }
}
