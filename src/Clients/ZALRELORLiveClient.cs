using System;
using System.Net.Http;

namespace SytaTra.Clients
{
    /// <summary>
    /// The two HTTP clients that the services share: the classic API and the core API.
    /// </summary>
    public class ZALRELORLiveClient : IDisposable
    {
        public ZALRELORLiveClient(Uri classicApiBaseAddress, Uri coreApiBaseAddress)
        {
            ClassicApiClient = new HttpClient { BaseAddress = classicApiBaseAddress };
            CoreApiClient = new HttpClient { BaseAddress = coreApiBaseAddress };
        }

        public HttpClient ClassicApiClient { get; }

        public HttpClient CoreApiClient { get; }

        public void Dispose()
        {
            ClassicApiClient.Dispose();
            CoreApiClient.Dispose();
        }
    }
}
