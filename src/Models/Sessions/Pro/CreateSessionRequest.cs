using System;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    /// These sessions are keyed by AppGuid and carry no authorization token.
    /// </summary>
    public class CreateSessionRequest
    {
        public Guid AppGuid { get; set; }
    }
}
