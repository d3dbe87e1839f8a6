using System;

namespace SytaTra.Models.Secure
{
    /// <summary>
    /// RequestId links this exchange to the later decrypt calls that take a request id.
    /// </summary>
    public class KeyExchangeParams
    {
        public Guid RequestId { get; set; }
        public Guid AuthorizationToken { get; set; }
        public string ClientPublicKey { get; set; }
    }
}
