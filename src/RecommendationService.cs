/*
 * Wraps a recommendation web API. Each public method builds a relative route under
 * api/recommendation, and a private SendAsync helper sends it through the injected client's
 * CoreApiClient, with the authorization Guid in a header, then reads the reply as JSON with
 * Newtonsoft. A session Guid from CreateSessionAsync is what CreateClubRecommendationAsync and
 * GetSessionAsync put into their routes. The typed helpers throw on a non-success status, and
 * several public methods turn a null reply into Guid.Empty or an empty sequence. The only instance
 * state is the readonly client set in the constructor, which every request goes through.
 */
using SytaTra.Clients;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Services.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Models;

namespace SytaTra.Services
{
    /// <inheritdoc />
    public class RecommendationService : BaseService, IRecommendationService
    {
        #region Private members

        /// <summary>
        /// Relative route roots. Session, club and optimal methods append path segments or query
        /// strings to these; the publication route is used as it stands.
        /// </summary>
        private static readonly string SessionRoute = "api/recommendation/session";
        private static readonly string OptimalRoute = "api/recommendation/optimal";
        private static readonly string ClubsRoute = "api/recommendation/clubs";
        private static readonly string PublicationRoute = "api/recommendation/publication";

        /// <summary>
        /// Every helper adds this header to each request, holding the caller's authorization Guid
        /// in its default string form.
        /// </summary>
        private static readonly string FssAuthorizationTokenHeaderKey = "FSS-Authorization-Token";
        private static readonly string ContentTypeApplicationJson = "application/json";
        /// <summary>
        /// Serves both as the default page size for ListSessionsAsync and as the threshold at which
        /// auto-paging decides that another page may exist.
        /// </summary>
        private const int DefaultPageLimit = 10;
        private readonly ZALRELORLiveClient _zalrelorLiveClient;

        #endregion Private members

        #region Construction

        /// <summary>
        /// The stored client is used only for its CoreApiClient, which performs every HTTP call in
        /// this class.
        /// </summary>
        public RecommendationService(ZALRELORLiveClient zalrelorLiveClient)
        {
            _zalrelorLiveClient = zalrelorLiveClient;
        }

        #endregion Construction

        #region Session

        /// <inheritdoc />
        public async Task<Guid> CreateSessionAsync(
            Guid authorizationToken,
            CancellationToken cancellationToken = default)
        {
            var sessionResponse = await SendAsync<CreateSessionResponse>(authorizationToken, HttpMethod.Post, SessionRoute, cancellationToken).ConfigureAwait(false);
            // A reply that deserializes to null yields Guid.Empty rather than an exception; a
            // non-success status still throws inside SendAsync.
            return sessionResponse != null ? sessionResponse.SessionGuid : Guid.Empty;
        }


        public async Task<ClubRecommendationResponse> CreateClubRecommendationAsync(
            Guid authorizationToken,
            Guid sessionGuid,
            GamerInput gamerInput,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The check runs before any request is built, so a null input never reaches the API.
            // The input is serialized as the JSON body posted to the session's clubs route.
            if (gamerInput == null)
            {
                throw new ArgumentNullException(nameof(gamerInput));
            }
            return await SendAsync<ClubRecommendationResponse>(authorizationToken, HttpMethod.Post, $"{SessionRoute}/{sessionGuid}/clubs", gamerInput, cancellationToken).ConfigureAwait(false);
        }
        /// <inheritdoc />
        public async Task<SessionModel> GetSessionAsync(Guid authorizationToken, Guid sessionGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendAsync<SessionModel>(authorizationToken, HttpMethod.Get, $"{SessionRoute}/{sessionGuid}", cancellationToken).ConfigureAwait(false);
        }

        public async Task<IEnumerable<SessionModel>> ListSessionsAsync(Guid authorizationToken, int limit = DefaultPageLimit, int? offset = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null offset becomes 0, so limit 10 with no offset requests
            // "api/recommendation/session?limit=10&offset=0".
            var response = await SendAsync<ListSessionsResponse>(authorizationToken, HttpMethod.Get, $"{SessionRoute}?limit={limit}&offset={offset.GetValueOrDefault()}", cancellationToken).ConfigureAwait(false);
            // ToList materializes the page, so the Count calls in the auto-pager do not
            // re-enumerate a lazy source. A null reply or a null Sessions list gives an empty
            // sequence.
            return response?.Sessions?.ToList() ?? Enumerable.Empty<SessionModel>();
        }

        /// <summary>
        /// Requests pages of DefaultPageLimit and yields their sessions one by one, using the
        /// running count as the next offset. Pages of 10, 10 and 3 use offsets 0, 10 and 20, and
        /// paging stops after the third because 3 is below 10.
        /// </summary>
        public async IAsyncEnumerable<SessionModel> ListSessionsAutoPagingAsync(Guid authorizationToken, [EnumeratorCancellation] CancellationToken cancellationToken = default(CancellationToken))
        {
            int index = 0;

            while (true)
            {
                var list = await ListSessionsAsync(authorizationToken, DefaultPageLimit, index, cancellationToken).ConfigureAwait(false);
                index += list.Count();

                var count = list.Count();

                foreach (var item in list)
                {
                    yield return item;
                }

                // A full page cannot show that it was the last one, so paging goes on until a
                // short page arrives. If the last page holds exactly 10 sessions, one more request
                // returns zero sessions and ends the loop.
                if (count < DefaultPageLimit)
                {
                    break;
                }
            }
        }

        #endregion Session

        #region Club

        /// <inheritdoc />
        public async Task<IEnumerable<ClubModel>> SearchClubsAsync(Guid authorizationToken, SearchClubsRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // Start from the bare clubs route; the arguments, if any, are appended to the builder
            // by the loop.
            var route = new StringBuilder(ClubsRoute);
            var hasArgument = false;
            // Every public instance property of the request that is not null becomes a query
            // argument named after the property, its value URL-encoded and culture-invariant. The
            // first gets '?' and the rest get '&', so non-null A=1 and C=x with B null give
            // "clubs?A=1&C=x".
            foreach (var property in request.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetValue(request) is object value)
                {
                    route.Append(hasArgument == false ? '?' : '&');
                    hasArgument = true;
                    route.Append($"{property.Name}={Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture))}");
                }
            }

            // When every property is null, no request is sent and the method throws instead.
            if (!hasArgument)
            {
                throw new ArgumentException("SearchClubsAsync requires at least one search argument to be specified in the request parameter.");
            }

            var response = await SendAsync<SearchClubsResponse>(authorizationToken, HttpMethod.Get, route.ToString(), cancellationToken);
            // A null reply or a null Clubs list gives an empty sequence.
            return response?.Clubs ?? Enumerable.Empty<ClubModel>();
        }

        public async Task<IEnumerable<ClubBrandModel>> GetClubBrandsAsync(
            Guid authorizationToken,
            CancellationToken cancellationToken = default)
        {
            var response = await SendAsync<IEnumerable<ClubBrandModel>>(authorizationToken, HttpMethod.Get, ClubsRoute + "/brands", cancellationToken).ConfigureAwait(false);
            // The reply is read as a bare JSON array; a null result becomes an empty sequence.
            return response ?? Enumerable.Empty<ClubBrandModel>();
        }

        public async Task<IEnumerable<ClubBrandImageModel>> GetClubBrandImagesAsync(Guid authorizationToken, string clubBrandName, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null, empty or whitespace-only name throws ArgumentNullException before the name
            // is inserted as a path segment, as-is.
            if (string.IsNullOrWhiteSpace(clubBrandName))
            {
                throw new ArgumentNullException(nameof(clubBrandName));
            }
            var response = await SendAsync<IEnumerable<ClubBrandImageModel>>(authorizationToken, HttpMethod.Get, ClubsRoute + "/brands/" + clubBrandName + "/images", cancellationToken).ConfigureAwait(false);
            return response ?? Enumerable.Empty<ClubBrandImageModel>();
        }

        public async Task<IEnumerable<ClubImageModel>> GetClubImagesAsync(Guid authorizationToken, string clubReferenceId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null, empty or whitespace-only id throws ArgumentNullException before it is
            // inserted as a path segment, as-is.
            if (string.IsNullOrWhiteSpace(clubReferenceId))
            {
                throw new ArgumentNullException(nameof(clubReferenceId));
            }
            var response = await SendAsync<IEnumerable<ClubImageModel>>(authorizationToken, HttpMethod.Get, ClubsRoute + "/" + clubReferenceId + "/images", cancellationToken).ConfigureAwait(false);
            return response ?? Enumerable.Empty<ClubImageModel>();
        }
        public async Task<IEnumerable<OptimalModel>> GetOptimalsAsync(Guid authorizationToken, double headSpeedMs, double angleOfAttackDeg, CancellationToken cancellationToken = default)
        {
            // Invariant culture keeps a '.' decimal separator whatever the current culture, so
            // 45.5 and -2 give "api/recommendation/optimal?headSpeedMs=45.5&angleOfAttackDeg=-2".
            var response = await SendAsync<GetOptimalsResponse>(
                authorizationToken,
                HttpMethod.Get,
                $"{OptimalRoute}?headSpeedMs={headSpeedMs.ToString(CultureInfo.InvariantCulture)}&angleOfAttackDeg={angleOfAttackDeg.ToString(CultureInfo.InvariantCulture)}",
                cancellationToken).ConfigureAwait(false);
            // A null reply or a null Optimals list gives an empty sequence.
            return response?.Optimals?.ToList() ?? Enumerable.Empty<OptimalModel>();
        }
        #endregion

        public async Task<PublicationResponse> GetLatestPublicationAsync(Guid authorizationToken, CancellationToken cancellationToken = default)
        {
            // Unlike the list methods, a null deserialized reply is returned to the caller
            // unchanged.
            return await SendAsync<PublicationResponse>(authorizationToken, HttpMethod.Get, PublicationRoute, cancellationToken).ConfigureAwait(false);
        }

        #region Helper Methods

        /// <summary>
        /// Returns the success flag without calling EnsureSuccessStatusCode, so a non-success
        /// status gives false instead of an exception. The response body is never read.
        /// </summary>
        private async Task<bool> SendAsync(Guid authorizationToken, HttpMethod httpMethod, string route, object body,
            CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(httpMethod, route))
            {
                request.Headers.Add(FssAuthorizationTokenHeaderKey, authorizationToken.ToString());
                // The body is serialized to UTF-8 JSON and labelled application/json; the using
                // blocks dispose the content, the request and the response once the call
                // completes.
                using (var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, ContentTypeApplicationJson))
                {
                    request.Content = content;

                    using (var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(request, cancellationToken)
                        .ConfigureAwait(false))
                    {
                        return response.IsSuccessStatusCode;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the request with no body. A non-success status throws HttpRequestException through
        /// EnsureSuccessStatusCode; otherwise the body is read as a string and deserialized to T,
        /// which may be null.
        /// </summary>
        private async Task<T> SendAsync<T>(Guid authorizationToken, HttpMethod httpMethod, string route,
            CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(httpMethod, route))
            {
                request.Headers.Add(FssAuthorizationTokenHeaderKey, authorizationToken.ToString());
                using (var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(request, cancellationToken)
                    .ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    // The body is read inside the using block because the response, together with
                    // its content, is disposed when that block exits.
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
        }

        /// <summary>
        /// Same steps as the body-less overload, but the request also carries the body as
        /// serialized JSON. It is used to post GamerInput when creating club recommendations.
        /// </summary>
        private async Task<T> SendAsync<T>(Guid authorizationToken, HttpMethod httpMethod, string route, object body,
            CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(httpMethod, route))
            {
                request.Headers.Add(FssAuthorizationTokenHeaderKey, authorizationToken.ToString());
                using (var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, ContentTypeApplicationJson))
                {
                    request.Content = content;

                    using (var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(request, cancellationToken)
                        .ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    }
                }
            }
        }
        #endregion
    }
}
