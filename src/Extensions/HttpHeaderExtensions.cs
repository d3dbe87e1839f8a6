using System;
using System.Net.Http;

namespace SytaTra.Extensions
{
    public static class HttpHeaderExtensions
    {
        /// <summary>
        /// The request and content overloads both use this one header name.
        /// </summary>
        private const string CoreAuthorizationHeader = "FSS-Authorization-Token";

        public static void AddCoreAuthorizationRequestHeader(this HttpRequestMessage request, Guid authorizationToken)
        {
            request.Headers.Add(CoreAuthorizationHeader, authorizationToken.ToString());
        }

        /// <summary>
        /// Puts the token on the body's headers rather than on the request's own headers.
        /// </summary>
        public static void AddCoreAuthorizationRequestHeader(this HttpContent content, Guid authorizationToken)
        {
            content.Headers.Add(CoreAuthorizationHeader, authorizationToken.ToString());
        }

        /// <summary>
        /// DefaultRequestHeaders go on every later request sent through this client.
        /// </summary>
        public static void AddFsTrackingRequestHeader(this HttpClient httpClient, string fsTracking)
        {
            httpClient.DefaultRequestHeaders.Add("FS-Tracking", fsTracking);
        }
    }
}
