/*
 * Wraps the session endpoints of the two HTTP clients held by one shared ZALRELORLiveClient. The
 * classic methods use ClassicApiClient and the pro region at the end uses CoreApiClient. Each
 * classic method first reworks the request headers on the client itself, then serializes its
 * params object as a JSON body (or builds a query), sends the request, and passes the response to
 * ValidateServerResponseAsync before reading any result. The pro methods instead attach
 * authorization to their own HttpRequestMessage, resolve relative routes against the core client's
 * base address, and rely on EnsureSuccessStatusCode.
 */
using SytaTra.Clients;
using SytaTra.Extensions;
using SytaTra.Models.Sessions;
using SytaTra.Models.Sessions.Pro;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SytaTra.Services
{
  /// <summary>
  /// additional service methods for the ZALRELORLive REST Client
  /// </summary>
  public class SessionService : BaseService, ISessionService
  {
    /// <summary>
    /// Holds both HTTP clients used below; the classic methods change header state on
    /// ClassicApiClient itself, so that state is shared by every call made through the same client
    /// instance.
    /// </summary>
    private readonly ZALRELORLiveClient _zalrelorLiveClient;
    /// <summary>
    /// PostAsync resolves these leading-slash routes against ClassicApiClient.BaseAddress, where a
    /// leading slash replaces any path in the base address. The GET and DELETE methods instead join
    /// the route onto the BaseAddress text.
    /// </summary>
    private const string _sessionStartRoute = "/api/session/start";
    private const string _sessionEndRoute = "/api/session/end";
    private const string _sessionDeleteRoute = "/api/session";
    private const string _getUsersSessionRoute = "/api/session/user";
    private const string _getSessionCountRoute = "/api/session/count";
    private const string _getSessionStartPlayRoute = "/api/session/play/start";
    private const string _getSessionEndPlayRoute = "/api/session/play/end";

    /// <summary>
    /// initialize a new instance of the <see cref="SessionService"/>
    /// </summary>
    /// <param name="zalrelorLiveClient">the <see cref="ZALRELORLiveClient"/> instance</param>
    public SessionService(ZALRELORLiveClient zalrelorLiveClient)
    {
      // There is no null check, so a null client only shows up as a NullReferenceException on the
      // first call.
      _zalrelorLiveClient = zalrelorLiveClient;
    }


    /// <summary>
    /// start a play session
    /// </summary>
    /// <param name="startPlaySessionParams">the parameters for the start play session</param>
    public async Task<StartPlaySessionResult> StartPlaySessionAsync(StartPlaySessionParams startPlaySessionParams)
    {
      // Header set-up runs on every call, reset step first, so the JSON, authorization and
      // tracking headers added next are not layered on whatever the previous call left on this
      // shared client.
      _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
      _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(startPlaySessionParams.AuthorizationToken);
      // Only the start-play call adds the tracking header, taken from TrackingID.
      _zalrelorLiveClient.ClassicApiClient.AddFsTrackingRequestHeader(startPlaySessionParams.TrackingID);

      // The body is the params object as JSON, UTF-8 encoded, with an application/json content
      // type.
      using var content = new StringContent(JsonConvert.SerializeObject(startPlaySessionParams), Encoding.UTF8, "application/json");

      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_getSessionStartPlayRoute, content).ConfigureAwait(false);
      // Validation comes before any read of the response, so a rejected start never reaches the
      // header parsing below.
      await ValidateServerResponseAsync(response).ConfigureAwait(false);

      // The new session id comes from the FS-SessionID response header, not the body. GetValues
      // throws InvalidOperationException when that header is absent, and Guid.Parse throws on a
      // null or malformed value, so a success status without a valid id still fails the call.
      return new StartPlaySessionResult()
      {
        SessionGuid = Guid.Parse(response.Headers.GetValues("FS-SessionID").FirstOrDefault())
      };
    }


    /// <summary>
    /// end a play session
    /// </summary>
    /// <param name="endPlaySessionParams">the parameters for the end play session</param>
    public async Task EndPlaySessionAsync(EndPlaySessionParams endPlaySessionParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
      // Unlike start-play, no tracking header is added here.
      _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(endPlaySessionParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(endPlaySessionParams), Encoding.UTF8, "application/json");

      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_getSessionEndPlayRoute, content).ConfigureAwait(false);
      // Nothing is read back; the task completes once the response passes validation.
      await ValidateServerResponseAsync(response).ConfigureAwait(false);
    }


    /// <summary>
    /// start a session
    /// </summary>
    /// <param name="startSessionParams">the parameters for the start session</param>
    public async Task<StartSessionResult> StartSessionAsync(StartSessionParams startSessionParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
      _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(startSessionParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(startSessionParams), Encoding.UTF8, "application/json");

      // Same flow as the start-play call, but on the session-start route and without the tracking
      // header.
      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_sessionStartRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response).ConfigureAwait(false);

      // As with play sessions, the id is parsed from the first FS-SessionID header value.
      return new StartSessionResult()
      {
        SessionGuid = Guid.Parse(response.Headers.GetValues("FS-SessionID").FirstOrDefault())
      };
    }


    /// <summary>
    /// end a session
    /// </summary>
    /// <param name="endSessionParams">the parameters for the end session</param>
    public async Task<string> EndSessionAsync(EndSessionParams endSessionParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
      _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(endSessionParams.AuthorizationToken);

    // Ending a session is a GET, so SessionID travels in the query instead of a body. The URI is
    // built by joining the BaseAddress text and the route, and a SessionID of 42 gives the query
    // SessionID=42.
    var builder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress?.ToString()+_sessionEndRoute)
      {
        Query = $"SessionID={endSessionParams.SessionID}"
      };
      
      using var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false);
      await ValidateServerResponseAsync(response).ConfigureAwait(false);
      // The response body is handed to DeserializeData and returned as a string.
      return await DeserializeData<string>(response).ConfigureAwait(false);
    }


    /// <summary>
    /// delete a session
    /// </summary>
    /// <param name="sessionDeleteModel">the parameters for the delete session request</param>
    public async Task DeleteSessionAsync(DeleteSessionParams sessionDeleteModel)
    {
      _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
      _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(sessionDeleteModel.AuthorizationToken);

      // HttpClient.DeleteAsync takes no content, so a hand-built HttpRequestMessage is needed to
      // send the JSON body with the DELETE.
      var request = new HttpRequestMessage
      {
        Method = HttpMethod.Delete,
        RequestUri = new Uri(_zalrelorLiveClient.ClassicApiClient.BaseAddress?.ToString()+_sessionDeleteRoute),
        Content = new StringContent(JsonConvert.SerializeObject(sessionDeleteModel), Encoding.UTF8, "application/json")
      };

      // The message goes through the same ClassicApiClient whose headers were set above.
      using var response = await _zalrelorLiveClient.ClassicApiClient.SendAsync(request).ConfigureAwait(false);
      await ValidateServerResponseAsync(response).ConfigureAwait(false);
    }


    /// <summary>
    /// get the users saved sessions
    /// <param name="authorizationToken">the user's authorization token</param>
    /// </summary>
    public async Task<GetUserSessionsResult> GetUserSessionsAsync(Guid authorizationToken)
    {
      _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
      _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
      // The token alone identifies the user; this request has no body and no query.
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(authorizationToken);

      // UriBuilder adds no query here; it only turns the joined base-and-route text into a Uri.
      var builder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress?.ToString()+_getUsersSessionRoute);

      using var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false);
      await ValidateServerResponseAsync(response).ConfigureAwait(false);
      return await DeserializeData<GetUserSessionsResult>(response).ConfigureAwait(false);
    }


    /// <summary>
    /// get the session count
    /// </summary>
    /// <param name="getSessionCountParams">the parameters for the get session count request</param>
    public async Task<GetSessionCountResult> GetSessionCountAsync(GetSessionCountParams getSessionCountParams)
    {
      _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
      _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
      _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(getSessionCountParams.AuthorizationToken);

      using var content = new StringContent(JsonConvert.SerializeObject(getSessionCountParams), Encoding.UTF8, "application/json");

      // Unlike the other reads, the count is fetched with a POST that carries the params as JSON.
      using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_getSessionCountRoute, content).ConfigureAwait(false);
      await ValidateServerResponseAsync(response).ConfigureAwait(false);
      return await DeserializeData<GetSessionCountResult>(response).ConfigureAwait(false);
    }

    #region ZALRELOR Live Pro

    /// <summary>
    /// Relative routes for the pro methods. The get-by-id calls append a slash and the GUID, and
    /// the list call appends a query string.
    /// </summary>
    private static readonly string ProSessionRoute = "/api/session/pro";
    private static readonly string ProShotRoute = "/api/session/pro/shot";

    /// <summary>
    /// Create a session on ZALRELOR Live Pro.
    /// </summary>
    /// <param name="authorizationToken">The authorization token.</param>
    /// <param name="request">The request.</param>
    public async Task<Guid> CreateProSessionAsync(Guid authorizationToken, CreateSessionRequest request,
      CancellationToken cancellationToken = default)
    {
      // The pro calls leave the core client's shared headers alone and put everything on their own
      // request message, which is disposed together with its content when the method ends.
      using var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
      using var requestMessage = new HttpRequestMessage
      {
        Content = content,
        Method = HttpMethod.Post,
        RequestUri = new Uri(ProSessionRoute, UriKind.Relative)
      };
      // Authorization is attached through this message rather than through the client.
      requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

      // The relative URI is resolved against CoreApiClient.BaseAddress, and the caller's token can
      // cancel the send.
      using var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
      // Failure handling differs from the classic methods: a non-success status throws
      // HttpRequestException here instead of going through ValidateServerResponseAsync.
      response.EnsureSuccessStatusCode();

      // The server sends the id as a JSON string, so the surrounding double quotes are trimmed
      // before parsing. A quoted GUID becomes bare GUID text, and anything that is still not a
      // GUID makes Guid.Parse throw FormatException.
      var responseStr = (await response.Content.ReadAsStringAsync().ConfigureAwait(false)).Trim('"');
      return Guid.Parse(responseStr);
    }

    /// <summary>
    /// Create a shot on ZALRELOR Live Pro.
    /// </summary>
    /// <param name="authorizationToken">The authorization token.</param>
    /// <param name="request">The request.</param>
    public async Task<Guid> CreateProShotAsync(Guid authorizationToken, CreateShotRequest request,
      CancellationToken cancellationToken = default)
    {
      using var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
      using var requestMessage = new HttpRequestMessage
      {
        Content = content,
        Method = HttpMethod.Post,
        RequestUri = new Uri(ProShotRoute, UriKind.Relative)
      };
      requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

      using var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
      response.EnsureSuccessStatusCode();

      // Uses the same quote trimming and parse as the session create, so the shot id must come
      // back as a bare or quoted GUID.
      var responseStr = (await response.Content.ReadAsStringAsync().ConfigureAwait(false)).Trim('"');
      return Guid.Parse(responseStr);
    }

    /// <summary>
    /// Retrieve a session on ZALRELOR Live Pro.
    /// </summary>
    /// <param name="authorizationToken">The authorization token.</param>
    /// <param name="sessionGuid">The session GUID.</param>
    public async Task<PerformanceSessionModel> GetProSessionAsync(Guid authorizationToken, Guid sessionGuid,
      CancellationToken cancellationToken = default)
    {
      // The GUID is written into the path in its default hyphenated form, giving /api/session/pro/
      // followed by that text.
      using var requestMessage = new HttpRequestMessage
      {
        Method = HttpMethod.Get,
        RequestUri = new Uri($"{ProSessionRoute}/{sessionGuid}", UriKind.Relative)
      };
      requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

      using var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
      response.EnsureSuccessStatusCode();

      var responseStr = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
      // Json.NET returns null for an empty or literal null body, so the caller may get null rather
      // than an exception.
      return JsonConvert.DeserializeObject<PerformanceSessionModel>(responseStr);
    }

    /// <summary>
    /// Retrieve a shot on ZALRELOR Live Pro.
    /// </summary>
    /// <param name="authorizationToken">The authorization token.</param>
    /// <param name="shotGuid">The shot GUID.</param>
    public async Task<PerformanceShotModel> GetProShotAsync(Guid authorizationToken, Guid shotGuid,
      CancellationToken cancellationToken = default)
    {
      // Same shape as the session lookup, but on the shot route and returning the shot model.
      using var requestMessage = new HttpRequestMessage
      {
        Method = HttpMethod.Get,
        RequestUri = new Uri($"{ProShotRoute}/{shotGuid}", UriKind.Relative)
      };
      requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

      using var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
      response.EnsureSuccessStatusCode();

      var responseStr = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
      return JsonConvert.DeserializeObject<PerformanceShotModel>(responseStr);
    }

    /// <summary>
    /// Retrieve a list of sessions on ZALRELOR Live Pro.
    /// </summary>
    /// <param name="authorizationToken">The authorization token.</param>
    /// <param name="pageIndex">(Default: 0) The page index.</param>
    /// <param name="pageSize">(Default: 25) The number of records to return per page (max 25).</param>
    /// <param name="appGuid">(Default: null) The app identifier. If provided, restricts the response to this app. Otherwise, it will return for all apps on the authorized account.</param>
    public async Task<ListSessionsResponse> ListProSessionsAsync(Guid authorizationToken, int pageIndex = 0, int pageSize = 25, Guid? appGuid = null,
      CancellationToken cancellationToken = default)
    {
      // Builds the query by hand. With no appGuid, pageIndex 2 and pageSize 10 give
      // ?pageIndex=2&pageSize=10; with an appGuid, &appGuid= and its hyphenated text are appended.
      // The paging values go out as given.
      var appParam = appGuid == null ? $"?pageIndex={pageIndex}&pageSize={pageSize}" : $"?pageIndex={pageIndex}&pageSize={pageSize}&appGuid={appGuid}";

      using var requestMessage = new HttpRequestMessage
      {
        Method = HttpMethod.Get,
        RequestUri = new Uri($"{ProSessionRoute}{appParam}", UriKind.Relative)
      };
      requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

      using var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
      response.EnsureSuccessStatusCode();

      var responseStr = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
      // The page is deserialized from the body as-is, with the same null outcome for an empty body
      // as the single-item lookups.
      return JsonConvert.DeserializeObject<ListSessionsResponse>(responseStr);
    }

    #endregion
  }
}
