using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Only the token is sent; no filter narrows the count.
    /// </summary>
    public class GetSessionCountParams
    {
        public Guid AuthorizationToken { get; set; }
    }
}
