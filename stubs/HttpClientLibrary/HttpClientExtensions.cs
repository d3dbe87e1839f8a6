// Stand-in for the maker's HttpClientLibrary package, which no registry serves: only the
// extension methods that the services call, setting the shared client's default headers.
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace HttpClientLibrary.Extensions
{
    public static class HttpClientExtensions
    {
        public static void ResetRequestHeaders(this HttpClient httpClient)
        {
            httpClient.DefaultRequestHeaders.Clear();
        }

        public static void ClearRequest(this HttpClient httpClient)
        {
            httpClient.ResetRequestHeaders();
        }

        public static void AddJsonRequestHeader(this HttpClient httpClient)
        {
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public static void AddAuthorizationRequestHeader(this HttpClient httpClient, Guid authorizationToken)
        {
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorizationToken.ToString());
        }
    }
}
