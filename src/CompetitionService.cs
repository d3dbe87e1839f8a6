/*
 * Wraps the competition and compete-session endpoints of a remote HTTP API behind async methods,
 * all sent through the ClassicApiClient of one shared ZALRELORLiveClient. Each method first
 * prepares that client's request headers, usually adding the caller's authorization token. It then
 * either serializes its parameter object into a JSON body for a POST or builds a query string for
 * a GET. Every response is passed to ValidateServerResponseAsync from BaseService before anything
 * is read from it. Data then comes back through DeserializeData or, when a session starts, through
 * a response header. Because header state sits on the shared client, each method sets it up again
 * at its own start rather than relying on an earlier call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SytaTra.Clients;
using SytaTra.Helpers;
using SytaTra.Models.Competition;
using SytaTra.Models.Competition.Leaderboard;
using SytaTra.Models.Competition.Public;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;

namespace SytaTra.Services
{
    /// <summary>
    /// Keeps no per-call state of its own. StartCompeteSessionAsync yields a session GUID and
    /// EndSessionAsync sends a SessionID query value, but the class holds neither between calls.
    /// </summary>
    public class CompetitionService : BaseService, ICompetitionService
    {
        /// <summary>
        /// Set once in the constructor and never replaced. Every method reaches the server through
        /// its ClassicApiClient, so the header changes each method makes land on this one shared
        /// object.
        /// </summary>
        readonly ZALRELORLiveClient _zalrelorLiveClient;

        /// <summary>
        /// Routes are relative paths. POST methods pass them straight to PostAsync, while the GET
        /// methods and DeleteCompetition append them to the text of BaseAddress to build an
        /// absolute URI.
        /// </summary>
        const string _startCompeteSessionRoute = "/api/session/compete/start";
        const string _sessionEndRoute = "/api/session/end";
        const string _enrollRoute = "/api/competition/enroll";
        const string _completeRoute = "/api/competition/complete";
        const string _getCompetitionRoute = "/api/competition";
        /// <summary>
        /// The public-list, private-by-code and leaderboard routes are all read with GET requests
        /// that carry their parameters in the query string.
        /// </summary>
        const string _competitionPublicRoute = "/api/competition/public";
        const string _competitionPrivateRoute = "/api/competition/private";
        const string _competitionLeaderboardRoute = "/api/competition/leaderboard";
        /// <summary>
        /// Each of the four competition kinds has its own create and update route. Create returns
        /// the new GUID; update returns nothing.
        /// </summary>
        const string _tournamentCreateRoute = "/api/competition/tournament/create";
        const string _skillsChallengeCreateRoute = "/api/competition/skillschallenge/create";
        const string _closestToThePinCreateRoute = "/api/competition/closesttothepin/create";
        const string _longestDriveCreateRoute = "/api/competition/longestdrive/create";
        const string _tournamentUpdateRoute = "/api/competition/tournament/update";
        const string _skillsChallengeUpdateRoute = "/api/competition/skillschallenge/update";
        const string _closestToThePinUpdateRoute = "/api/competition/closesttothepin/update";
        const string _longestDriveUpdateRoute = "/api/competition/longestdrive/update";
        /// <summary>
        /// Used with both a query string and a JSON body; see DeleteCompetition.
        /// </summary>
        const string _competitionDeleteRoute = "/api/competition/delete";

        /// <summary>
        /// No null check is made here, so a null client only surfaces when a method first
        /// dereferences it.
        /// </summary>
        public CompetitionService(ZALRELORLiveClient zalrelorLiveClient)
        {
            _zalrelorLiveClient = zalrelorLiveClient;
        }

        /// <summary>
        /// Starts a compete session by POSTing the serialized parameters. The new session's id is
        /// taken from the FS-SessionID response header, not from the body.
        /// </summary>
        public async Task<StartSessionCompeteResult> StartCompeteSessionAsync(StartCompeteSessionParams startCompeteSessionParams)
        {
            // The reset comes first, then the JSON and authorization headers, so the request
            // carries this call's token on the shared client.
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(startCompeteSessionParams.AuthorizationToken);

            // StringContent with UTF-8 and application/json sets the body's Content-Type. Both the
            // content and the response are disposed when the using blocks end.
            using (var content = new StringContent(JsonConvert.SerializeObject(startCompeteSessionParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_startCompeteSessionRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                // GetValues throws InvalidOperationException when the header is missing entirely.
                // When the header is present, only its first value is used.
                string sessionId = response.Headers.GetValues("FS-SessionID").FirstOrDefault();
                // Guid.Parse throws ArgumentNullException for null and FormatException for text
                // that is not a GUID, so a bad header ends the call with an exception instead of
                // an empty result.
                var sessionGuid = Guid.Parse(sessionId);

                return new StartSessionCompeteResult
                {
                    SessionGuid = sessionGuid
                };
            }
        }

        /// <summary>
        /// Ends a session with a GET rather than a POST; the id travels only in the query string.
        /// </summary>
        public async Task EndSessionAsync(EndCompeteSessionParams endSessionParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(endSessionParams.AuthorizationToken);

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _sessionEndRoute);
            // The value is inserted as its ToString text, and UriBuilder supplies the leading
            // question mark. For example, a SessionID whose text is abc produces the query
            // ?SessionID=abc after the end route.
            uriBuilder.Query = $"SessionID={endSessionParams.SessionID}";

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Enrollment and completion call ClearRequest instead of the reset-plus-JSON-header pair
        /// and then add only the authorization header. The body's own Content-Type still marks it
        /// as JSON.
        /// </summary>
        public async Task Enroll(EnrollParams enrollParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(enrollParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(enrollParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_enrollRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same request shape as Enroll, sent to the complete route; nothing is read back after
        /// validation.
        /// </summary>
        public async Task Complete(CompleteParams completeParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(completeParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(completeParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_completeRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads one competition by GUID. The three query values are joined in a fixed order, and
        /// only the first lacks a leading ampersand. The result reads
        /// competitionGuid=...&amp;loadCompetitionImage=...&amp;useCachedLeaderboard=....
        /// </summary>
        public async Task<PublicCompetitionResult> GetCompetition(CompetitionParams competitionParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(competitionParams.AuthorizationToken);

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _getCompetitionRoute);
            var queryParams = "";

            // Interpolation writes each value's ToString text under the current culture, inserted
            // as it is. A bool, for instance, is written as True or False.
            queryParams += $"competitionGuid={competitionParams.CompetitionGuid}";
            queryParams += $"&loadCompetitionImage={competitionParams.LoadCompetitionImage}";
            queryParams += $"&useCachedLeaderboard={competitionParams.UseCachedLeaderboard}";

            uriBuilder.Query = queryParams;

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                // DeserializeData from BaseService turns the body into the requested type. The
                // same result type is returned by GetPublicCompetitions and GetPrivateCompetition.
                return await DeserializeData<PublicCompetitionResult>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Lists public competitions filtered by game type, application type and application code.
        /// Flags select expired entries, images and cached leaderboards, and a begin date is also
        /// sent.
        /// </summary>
        public async Task<List<PublicCompetitionResult>> GetPublicCompetitions(PublicCompetitionParams publicCompetitionsParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(publicCompetitionsParams.AuthorizationToken);

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _competitionPublicRoute);
            var queryParams = "";

            // Seven query values are sent in a fixed order. Only beginDate is formatted
            // explicitly; the rest use their default ToString text.
            queryParams += $"gameType={publicCompetitionsParams.GameType}";
            queryParams += $"&applicationType={publicCompetitionsParams.ApplicationType}";
            queryParams += $"&applicationCode={publicCompetitionsParams.ApplicationCode}";
            queryParams += $"&getExpiredCompetitions={publicCompetitionsParams.GetExpiredCompetitions}";
            queryParams += $"&loadCompetitionImages={publicCompetitionsParams.LoadCompetitionImages}";
            // The begin date is sent in month-first form with slashes, whatever the current
            // culture. For example, 3 July 2024 becomes 07/03/2024.
            queryParams += $"&beginDate={publicCompetitionsParams.BeginDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)}";
            // The property is spelled UseCachedLeaderBoard on this parameter type, unlike the
            // others, but the query key stays useCachedLeaderboard.
            queryParams += $"&useCachedLeaderboard={publicCompetitionsParams.UseCachedLeaderBoard}";

            uriBuilder.Query = queryParams;

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<List<PublicCompetitionResult>>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Looks up a competition by its code rather than its GUID and returns the same
        /// PublicCompetitionResult shape as GetCompetition.
        /// </summary>
        public async Task<PublicCompetitionResult> GetPrivateCompetition(PrivateCompetitionParams privateCompetitionsParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(privateCompetitionsParams.AuthorizationToken);

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _competitionPrivateRoute);
            var queryParams = "";

            // The code is the first query value, so it has no leading ampersand; the two flags
            // follow in fixed order.
            queryParams += $"competitionCode={privateCompetitionsParams.CompetitionCode}";
            queryParams += $"&loadCompetitionImage={privateCompetitionsParams.LoadCompetitionImage}";
            queryParams += $"&useCachedLeaderboard={privateCompetitionsParams.UseCachedLeaderboard}";

            uriBuilder.Query = queryParams;

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<PublicCompetitionResult>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Fetches a leaderboard. After the reset only the JSON header is added, with no
        /// authorization header, and the user is passed as the userID query value.
        /// </summary>
        public async Task<CompetitionLeaderboardResults> GetCompetitionLeaderboard(CompetitionLeaderboardParams leaderboardParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();

            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _competitionLeaderboardRoute);
            var queryParams = "";

            queryParams += $"userID={leaderboardParams.UserID}";
            queryParams += $"&competitionGuid={leaderboardParams.CompetitionGuid}";
            // ResultSize and ResultType are passed through as they are, with no range checks in
            // this method.
            queryParams += $"&resultSize={leaderboardParams.ResultSize}";
            queryParams += $"&resultType={leaderboardParams.ResultType}";
            queryParams += $"&userAvatars={leaderboardParams.UserAvatars}";

            uriBuilder.Query = queryParams;

            using (var response = await _zalrelorLiveClient.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<CompetitionLeaderboardResults>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Creates a tournament and returns the GUID the server assigns, read by deserializing the
        /// response body as a Guid.
        /// </summary>
        public async Task<Guid> CreateCompetitionTournament(CompetitionTournamentParams tournamentParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(tournamentParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(tournamentParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_tournamentCreateRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<Guid>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same flow as CreateCompetitionTournament, using the skills challenge route and parameter
        /// type.
        /// </summary>
        public async Task<Guid> CreateCompetitionSkillsChallenge(CompetitionSkillsChallengeParams skillsChallengeParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(skillsChallengeParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(skillsChallengeParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_skillsChallengeCreateRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<Guid>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same flow as CreateCompetitionTournament, using the closest-to-the-pin route and
        /// parameter type.
        /// </summary>
        public async Task<Guid> CreateCompetitionClosestToThePin(CompetitionClosestToThePinParams closestToThePinParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(closestToThePinParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(closestToThePinParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_closestToThePinCreateRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<Guid>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same flow as CreateCompetitionTournament, using the longest-drive route and parameter
        /// type.
        /// </summary>
        public async Task<Guid> CreateCompetitionLongestDrive(CompetitionLongestDriveParams longestDriveParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(longestDriveParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(longestDriveParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_longestDriveCreateRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<Guid>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Update methods reuse the create parameter types and post them to the matching update
        /// route. No id is added to the URL, so whatever identifies the competition travels in the
        /// serialized body.
        /// </summary>
        public async Task UpdateCompetitionTournament(CompetitionTournamentParams tournamentParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(tournamentParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(tournamentParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_tournamentUpdateRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Mirrors UpdateCompetitionTournament for skills challenges; nothing is read back after
        /// validation.
        /// </summary>
        public async Task UpdateCompetitionSkillsChallenge(CompetitionSkillsChallengeParams skillsChallengeParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(skillsChallengeParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(skillsChallengeParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_skillsChallengeUpdateRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Mirrors UpdateCompetitionTournament for closest-to-the-pin competitions.
        /// </summary>
        public async Task UpdateCompetitionClosestToThePin(CompetitionClosestToThePinParams closestToThePinParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(closestToThePinParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(closestToThePinParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_closestToThePinUpdateRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Mirrors UpdateCompetitionTournament for longest-drive competitions.
        /// </summary>
        public async Task UpdateCompetitionLongestDrive(CompetitionLongestDriveParams longestDriveParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(longestDriveParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(longestDriveParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_longestDriveUpdateRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Deletes with a POST, not an HTTP DELETE. The competition GUID is sent twice: once in the
        /// query through QueryParamBuilder and once inside the serialized body.
        /// </summary>
        public async Task DeleteCompetition(CompetitionDeleteParams deleteCompetitionParams)
        {
            _zalrelorLiveClient.ClassicApiClient.ClearRequest();
            _zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(deleteCompetitionParams.AuthorizationToken);

            // The absolute URI is needed here, unlike the other POST methods, because a query
            // string has to be attached to the route.
            var uriBuilder = new UriBuilder(_zalrelorLiveClient.ClassicApiClient.BaseAddress + _competitionDeleteRoute);

            // Unlike the other query strings here, this one is assembled by QueryParamBuilder,
            // with the GUID turned to text by an explicit ToString call.
            var queryParamBuilder = QueryParamBuilder.Create();

            queryParamBuilder.Add("CompetitionGuid", deleteCompetitionParams.CompetitionGuid.ToString());

            uriBuilder.Query = queryParamBuilder.Build();

            using (var content = new StringContent(JsonConvert.SerializeObject(deleteCompetitionParams), Encoding.UTF8, "application/json"))
            using (var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(uriBuilder.Uri, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }
    }
}
