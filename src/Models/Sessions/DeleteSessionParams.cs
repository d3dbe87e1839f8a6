using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Same token and SessionID pair as EndSessionParams and EndPlaySessionParams.
    /// </summary>
    public class DeleteSessionParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
    }
}
