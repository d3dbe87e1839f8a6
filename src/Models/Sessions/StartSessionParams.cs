using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Only the token is sent; Program uses a fresh random Guid here.
    /// </summary>
    public class StartSessionParams
    {
        public Guid AuthorizationToken { get; set; }
    }
}
