/*
 * Posts shot-related data to the classic API of a shared ZALRELORLiveClient, one method per route.
 * Every method follows the same order: ClearRequest on the shared ClassicApiClient, add the
 * authorization header from the params, serialize the whole params object as a UTF-8 JSON body,
 * POST it to its route, and validate the response with ValidateServerResponseAsync. Most then read
 * the body as a JSON string and return it in a result object as ShotId. The club data call returns
 * nothing, and the hole score call returns the string itself.
 */
using SytaTra.Clients;
using SytaTra.Models.Shots;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SytaTra.Services
{
  /// <summary>
  /// additional service methods for the ZALRELORLive REST Client
  /// </summary>
  public class ShotService : BaseService, IShotService
  {
    /// <summary>
    /// ClearRequest and the authorization header act on ClassicApiClient itself, so every method
    /// here redoes that set-up before sending.
    /// </summary>
    private readonly ZALRELORLiveClient _zalrelorLiveClient;
    /// <summary>
    /// PostAsync resolves these leading-slash routes against ClassicApiClient.BaseAddress; the last
    /// three sit under an fpc path segment.
    /// </summary>
    private const string _playShotRoute = "/api/shot/play";
    private const string _clubDataRoute = "/api/shot/clubdata";
    private const string _ballDataRoute = "/api/shot/balldata";
    private const string _holeScoreRoute = "/api/shot/play/scorehole";
    private const string _closestToThePinRoute = "/api/shot/fpc/closesttothepin";
    private const string _longestDriveRoute = "/api/shot/fpc/longestdrive";
    private const string _skillsChallengeRoute = "/api/shot/fpc/skillchallenge";

    /// <summary>
    /// initialize a new instance of the <see cref="ShotService"/>
    /// </summary>
    /// <param name="zalrelorLiveClient">the <see cref="ZALRELORLiveClient"/> instance</param>
    public ShotService(ZALRELORLiveClient zalrelorLiveClient)
    {
      _zalrelorLiveClient = zalrelorLiveClient;
    }


    /// <summary>
    /// save the club data for a shot
    /// </summary>
    /// <param name="clubDataParams">the parameters for the club data</param>
    public async Task ClubDataAsync(ClubDataParams clubDataParams)
    {
      // Unlike SessionService, no separate JSON header is added; the JSON content type comes only
      // from the StringContent below.
      _zalrelorLiveClient.ClassicApiClient.ClearRequest();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(clubDataParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(clubDataParams), Encoding.UTF8, "application/json");

      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_clubDataRoute, content).ConfigureAwait(false);
      // Nothing is read back, so validation is the only outcome and a rejected response surfaces
      // from this call.
      await ValidateServerResponseAsync(response);
    }


    /// <summary>
    /// save the play shot
    /// </summary>
    /// <param name="shotPlayParams">the parameters for the play shot</param>
    public async Task<ShotPlayResult> ShotPlayAsync(ShotPlayParams shotPlayParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ClearRequest();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(shotPlayParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(shotPlayParams), Encoding.UTF8, "application/json");

      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_playShotRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response);
      // The body is expected to be a JSON string literal. DeserializeObject<string> removes its
      // quotes and unescapes it, so a body of "abc" becomes abc, and malformed JSON throws.
      var responseString = await response.Content.ReadAsStringAsync();
      return new ShotPlayResult()
      {
        ShotId = JsonConvert.DeserializeObject<string>(responseString)
      };
    }


    /// <summary>
    /// save the ball data for a shot
    /// </summary>
    /// <param name="ballDataParams">the parameters for the ball data</param>
    public async Task<ShotBallResult> BallDataAsync(BallDataParams ballDataParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ClearRequest();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(ballDataParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(ballDataParams), Encoding.UTF8, "application/json");

      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_ballDataRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response);
      // Uses the same string unwrapping as ShotPlayAsync, stored as the ball result's ShotId.
      var responseString = await response.Content.ReadAsStringAsync();
      return new ShotBallResult()
      {
        ShotId = JsonConvert.DeserializeObject<string>(responseString)
      };
    }


    /// <summary>
    /// save golf round hole score
    /// </summary>
    /// <param name="holeScoreParams">the parameters for the hole score</param>
    public async Task<string> HoleScoreAsync(HoleScoreParams holeScoreParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ClearRequest();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(holeScoreParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(holeScoreParams), Encoding.UTF8, "application/json");

      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_holeScoreRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response);
      // Returns the unwrapped string directly instead of wrapping it in a result object.
      return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
    }


    /// <summary>
    /// submit closest to the pin for FPC
    /// </summary>
    /// <param name="closestToThePinParams">the parameters for the closest to the pin</param>
    public async Task<ClosestToThePinResult> ClosestToThePin(ClosestToThePinParams closestToThePinParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ClearRequest();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(closestToThePinParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(closestToThePinParams), Encoding.UTF8, "application/json");

      // Closest to the pin, longest drive and skills challenge all follow this same POST and
      // unwrap, differing only in route and result type.
      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_closestToThePinRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response);
      var responseString = await response.Content.ReadAsStringAsync();
      return new ClosestToThePinResult()
      {
        ShotId = JsonConvert.DeserializeObject<string>(responseString)
      };
    }


    /// <summary>
    /// submit longest drive shot for FPC
    /// </summary>
    /// <param name="longestDriveParams">the parameters for the longest drive</param>
    public async Task<LongestDriveResult> LongestDriveShot(LongestDriveParams longestDriveParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ClearRequest();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(longestDriveParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(longestDriveParams), Encoding.UTF8, "application/json");

      // Longest drive posts to its own fpc route; the returned string becomes ShotId.
      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_longestDriveRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response);
      var responseString = await response.Content.ReadAsStringAsync();
      return new LongestDriveResult()
      {
        ShotId = JsonConvert.DeserializeObject<string>(responseString)
      };
    }


    /// <summary>
    /// Submit a shot for the skills challenge for FPC
    /// </summary>
    /// <param name="skillsChallengeParams">the parameters for the skills challenge</param>
    public async Task<SkillsChallengeResult> SkillsChallengeShot(SkillsChallengeParams skillsChallengeParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ClearRequest();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(skillsChallengeParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(skillsChallengeParams), Encoding.UTF8, "application/json");

      // Skills challenge posts to the fpc skillchallenge route; the returned string becomes
      // ShotId.
      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_skillsChallengeRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response);
      var responseString = await response.Content.ReadAsStringAsync();
      return new SkillsChallengeResult()
      {
        ShotId = JsonConvert.DeserializeObject<string>(responseString)
      };
    }
  }
}
