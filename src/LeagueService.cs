/*
 * Client for the league endpoints of a remote HTTP API, built on the ClassicApiClient exposed by
 * the injected client. Every method first resets the client's request headers, because headers
 * live on that shared client and would otherwise carry over between calls. Join and leave then add
 * an authorization token and POST a JSON body. The read methods build a URI with query parameters
 * and send a GET. Each response is passed to ValidateServerResponseAsync before any body is
 * deserialized.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SytaTra.Clients;
using SytaTra.Helpers;
using SytaTra.Models.League;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;

namespace SytaTra.Services
{
    /// <summary>
    /// Keeps no per-call state of its own; the only shared state is the request headers on the
    /// injected client.
    /// </summary>
    public class LeagueService : BaseService, ILeagueService
    {
        private readonly ZALRELORLiveClient _zalrelorLiveClient;

        /// <summary>
        /// Routes are appended directly to the client's BaseAddress string to form each request
        /// URI.
        /// </summary>
        private const string _leagueGetRoute = "/api/league";
        private const string _leagueJoinRoute = "/api/league/join";
        private const string _leagueUserRoute = "/api/league/user";
        private const string _leagueLeaveRoute = "/api/league/leave";
        private const string _leagueSeasonRoute = "/api/league/season";
        private const string _leagueLeaderboardRoute = "/api/league/leaderboard";

        public LeagueService(ZALRELORLiveClient zalrelorLiveClient)
        {
            _zalrelorLiveClient = zalrelorLiveClient;
        }

        public async Task JoinLeagueAsync(LeagueJoinParams joinParams)
        {
            // The reset-then-authorize order matters: reversing it would strip the token just
            // added.
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(joinParams.AuthorizationToken);

            // The whole params object is serialized as the UTF-8 JSON request body.
            using (var content =
                new StringContent(JsonConvert.SerializeObject(joinParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_leagueJoinRoute, content)
                .ConfigureAwait(false))
            {
                // Validation is awaited inside the using block, so the response is only disposed
                // after the check finishes.
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        public async Task LeaveLeagueAsync(LeagueLeaveParams leaveParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(leaveParams.AuthorizationToken);

            using (var content =
                new StringContent(JsonConvert.SerializeObject(leaveParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_leagueLeaveRoute, content)
                .ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// No authorization header is added, so only the reset leaves the shared client's headers
        /// cleared.
        /// </summary>
        public async Task<List<League>> GetLeaguesAsync(LeagueParams leagueParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _leagueGetRoute);
            var queryBuilder = QueryParamBuilder.Create();
            queryBuilder.Add(nameof(LeagueParams.Type), leagueParams.Type);
            queryBuilder.Add(nameof(LeagueParams.Title), leagueParams.Title);
            queryBuilder.Add(nameof(LeagueParams.JoinCode), leagueParams.JoinCode);
            queryBuilder.Add(nameof(LeagueParams.ApplicationCode), leagueParams.ApplicationCode);
            queryBuilder.Add(nameof(LeagueParams.LoadLeagueImages), leagueParams.LoadLeagueImages);

            // Zero or negative sizes leave ResultSize out of the query, leaving the limit to the
            // server.
            if (leagueParams.ResultSize > 0)
            {
                queryBuilder.Add(nameof(LeagueParams.ResultSize), leagueParams.ResultSize);
            }

            // The GUID is only sent when present, so a null LeagueGuid leaves the parameter out of
            // the query.
            if (leagueParams.LeagueGuid.HasValue)
            {
                queryBuilder.Add(nameof(LeagueParams.LeagueGuid), leagueParams.LeagueGuid);
            }

            uriBuilder.Query = queryBuilder.Build();

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                // Deserialization follows validation, so the body is read only after the check has
                // returned.
                return await DeserializeData<List<League>>(response).ConfigureAwait(false);
            }
        }

        public async Task<List<League>> GetUserLeaguesAsync(int userId, Guid authToken)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(authToken);

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _leagueUserRoute);
            // The query string is built by hand, for example userId 42 gives "UserId=42".
            uriBuilder.Query = "UserId=" + userId;

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<List<League>>(response).ConfigureAwait(false);
            }
        }

        public async Task<FullSeason> GetFullSeasonAsync(Guid seasonGuid)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _leagueSeasonRoute);
            // The GUID is formatted with its default ToString, which gives hyphenated hexadecimal
            // text.
            uriBuilder.Query = "SeasonGuid=" + seasonGuid;

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<FullSeason>(response).ConfigureAwait(false);
            }
        }

        public async Task<LeagueLeaderboard> GetLeaderboardAsync(LeagueLeaderboardParams leaderboardParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _leagueLeaderboardRoute);
            var queryBuilder = QueryParamBuilder.Create();
            queryBuilder.Add(nameof(LeagueLeaderboardParams.SeasonGuid), leaderboardParams.SeasonGuid);
            queryBuilder.Add(nameof(LeagueLeaderboardParams.ResultType), leaderboardParams.ResultType);
            // This key is a literal "UserAvatars" rather than a nameof, so renaming the property
            // does not change the parameter name.
            queryBuilder.Add("UserAvatars", leaderboardParams.UserAvatar);

            // UserId and ResultSize are only included when positive, so 0 means not specified.
            if (leaderboardParams.UserId > 0)
            {
                queryBuilder.Add(nameof(LeagueLeaderboardParams.UserId), leaderboardParams.UserId);
            }

            if (leaderboardParams.ResultSize > 0)
            {
                queryBuilder.Add(nameof(LeagueLeaderboardParams.ResultSize), leaderboardParams.ResultSize);
            }

            uriBuilder.Query = queryBuilder.Build();

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<LeagueLeaderboard>(response).ConfigureAwait(false);
            }
        }
    }
}
