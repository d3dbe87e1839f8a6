using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SytaTra.Services
{
    public abstract class BaseService
    {
        protected async Task ValidateServerResponseAsync(HttpResponseMessage response)
        {
            // On success the body is left unread, so DeserializeData can still read it.
            if (!response.IsSuccessStatusCode)
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The message takes the form "404 Not Found: <body>", and StatusCode is also set
                // on the exception.
                throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {body}", null, response.StatusCode);
            }
        }

        protected async Task<T> DeserializeData<T>(HttpResponseMessage response)
        {
            // Reads the whole body as one string; a JSON null gives default(T).
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }
    }
}
