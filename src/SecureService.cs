using SytaTra.Clients;
using SytaTra.Models.Secure;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SytaTra.Services
{
  /// <summary>
  /// additional service methods for the FS X Live REST Client
  /// </summary>
  public class SecureService : BaseService, ISecureService
  {
    private readonly ZALRELORLiveClient _zalrelorLiveClient;
    private const string _keyExchangeRoute = "api/security/keyexchange";


    /// <summary>
    /// initialize a new instance of the <see cref="SecureService"/>
    /// </summary>
    /// <param name="zalrelorLiveClient">the <see cref="ZALRELORLiveClient"/> instance</param>
    public SecureService(ZALRELORLiveClient zalrelorLiveClient)
    {
      _zalrelorLiveClient = zalrelorLiveClient;
    }


    /// <summary>
    /// request key exchange
    /// </summary>
    /// <param name="keyExchangeParams">the <see cref="KeyExchangeParams"/></param>
    public async Task<KeyExchangeResult> KeyExchange(KeyExchangeParams keyExchangeParams)
    {
      // Headers are reset before each call because CoreApiClient is shared, so a header left by an
      // earlier request would otherwise go out with this one.
      _zalrelorLiveClient.CoreApiClient.ResetRequestHeaders();
      _zalrelorLiveClient.CoreApiClient.AddJsonRequestHeader();

      using var content = new StringContent(JsonConvert.SerializeObject(keyExchangeParams), Encoding.UTF8, "application/json");

      using var response = await _zalrelorLiveClient.CoreApiClient.PostAsync(_keyExchangeRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response).ConfigureAwait(false);
      var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
      // The body is a JSON-encoded string, so it is deserialized as a string rather than read raw,
      // which strips the surrounding quotes.
      return new KeyExchangeResult { Key = JsonConvert.DeserializeObject<string>(responseString) };
    }
  }
}
