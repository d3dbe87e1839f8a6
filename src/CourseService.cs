/*
 * Wraps course and licensing calls to two HTTP clients held by the injected live client. License
 * queries go to the core API: a key exchange with the crypto service yields a request id, which is
 * sent as a header and then used to decrypt the encrypted success body into license records.
 * Failures come back as status, reason and an optional parsed error. Course listing, activation,
 * deactivation and code redemption go to the classic API, where each call resets the client's
 * request headers, re-adds the JSON and tracking headers, posts, and has the base class validate
 * the response.
 */
using SytaTra.Clients;
using SytaTra.Extensions;
using SytaTra.Models;
using SytaTra.Models.Course;
using SytaTra.Models.Licensing;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace SytaTra.Services
{
    public class CourseService : BaseService, ICourseService
    {
        private const string _courseGetRoute = "/api/course/get";
        private const string _courseActivateRoute = "/api/course/activate?CourseGuid=";
        private const string _courseDeactivateRoute = "/api/course/deactivate?CourseGuid=";
        private const string _courseActivationByCodeRoute = "/api/licensing/redeem";
        private const string _courseLicensesRoute = "/api/course/licenses";
        /// <summary>
        /// Holds the core and classic HTTP clients that the methods below send through.
        /// </summary>
        private readonly ZALRELORLiveClient _zalrelorLiveClient;
        private readonly ICryptoService _cryptoService;

        public CourseService(ZALRELORLiveClient zalrelorLiveClient, ICryptoService cryptoService)
        {
            _zalrelorLiveClient = zalrelorLiveClient;
            _cryptoService = cryptoService;
        }

        public async Task<GenericResponseModel<List<CourseLicensesResponse>>> GetCourseLicenses(CourseLicensesParams courseLicensesParams)
        {
            // The key exchange must run before the request is sent, because it stores a fresh
            // shared key in the crypto service and returns the request id that the success body is
            // later decrypted with, so the same guid goes in the RequestId header.
            var requestGuid = await _cryptoService.KeyExchange(courseLicensesParams.AuthorizationToken).ConfigureAwait(false);

            using var httpRequestMessage = new HttpRequestMessage();
            httpRequestMessage.Headers.Add("FSS-Authorization-Token", courseLicensesParams.AuthorizationToken.ToString());
            httpRequestMessage.Headers.Add("FS-Tracking", courseLicensesParams.TrackingId);
            httpRequestMessage.Headers.Add("RequestId", requestGuid.ToString());
            var queryParameters = new NameValueCollection();

            if (courseLicensesParams.IsCurrentMachine.HasValue)
            {
                // The flag is sent only when true, and is written as "True"; a null or false value
                // leaves it out of the query.
                if (courseLicensesParams.IsCurrentMachine.Value == true)
                {
                    queryParameters.Add("isCurrentMachine", courseLicensesParams.IsCurrentMachine.ToString());
                }
            }

            if (courseLicensesParams.CourseLicenseGuid != null)
            {
                queryParameters.Add("CourseLicenseGuid", courseLicensesParams.CourseLicenseGuid.Value.ToString());
            }

            if (courseLicensesParams.CourseGuid != null)
            {
                queryParameters.Add("CourseGuid", courseLicensesParams.CourseGuid.Value.ToString());
            }

            if (courseLicensesParams.LicenseStatus != null)
            {
                queryParameters.Add("LicenseStatus", courseLicensesParams.LicenseStatus.Value.ToString());
            }

            if (courseLicensesParams.LicenseType != null)
            {
                queryParameters.Add("LicenseType", courseLicensesParams.LicenseType.ToString());
            }

            // Parameters keep the order they were added in and only values are URL-encoded; with
            // just CourseGuid and LicenseStatus set the result is
            // /api/course/licenses?CourseGuid=<guid>&LicenseStatus=<status>, and with none set it
            // is the bare route.
            var uri = queryParameters.Count > 0 ? $"{_courseLicensesRoute}?" + string.Join("&", queryParameters.AllKeys.Select(a => $"{a}={HttpUtility.UrlEncode(queryParameters[a])}")) : $"{_courseLicensesRoute}";

            // Because the route begins with a slash, URI resolution replaces any path in the base
            // address rather than appending to it.
            httpRequestMessage.RequestUri = new Uri(_zalrelorLiveClient.CoreApiClient.BaseAddress, uri);

            using var response = await _zalrelorLiveClient.CoreApiClient.SendAsync(httpRequestMessage).ConfigureAwait(false);

            var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            if (response.IsSuccessStatusCode is false)
            {
                // Error results carry the status and reason but no Data, and the body is not
                // decrypted on this path.
                var errorResponse = new GenericResponseModel<List<CourseLicensesResponse>>() { ReasonPhrase = response.ReasonPhrase, StatusCode = response.StatusCode.ToString() };
                try
                {
                    errorResponse.ErrorCode = JsonConvert.DeserializeObject<ErrorCode>(responseMessage);
                }
                // Failed to deserialize JSON, this is OK since FSS can send back HTTP 400 with no body.
                catch (Exception) { }

                return errorResponse;
            }

            // Only successful bodies are decrypted, using the key stored by the exchange above and
            // the request id as the initialization vector.
            var responseObj = await _cryptoService.DecryptJsonToObject<List<CourseLicensesResponse>>(requestGuid, responseMessage).ConfigureAwait(false);

            return new GenericResponseModel<List<CourseLicensesResponse>>() { Data = responseObj, ReasonPhrase = response.ReasonPhrase, StatusCode = response.StatusCode.ToString() };
        }

        public async Task<List<CourseResult>> GetCoursesAsync(string fsTracking)
        {
            // Delegates with an empty license type, so the request body is {"licenseType":""}.
            return await GetCoursesAsync(fsTracking, string.Empty).ConfigureAwait(false);
        }

        public async Task<List<CourseResult>> GetCoursesAsync(string fsTracking, string licenseType)
        {
            // Headers live on the shared classic client, so they are cleared first to drop those
            // of earlier calls before the JSON and tracking headers are added.
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddFsTrackingRequestHeader(fsTracking);
            var model = new { licenseType = licenseType };
            using var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_courseGetRoute, content).ConfigureAwait(false);
            // The base class checks the response before its body is deserialized into course
            // results.
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
            return await DeserializeData<List<CourseResult>>(response).ConfigureAwait(false);
        }

        public async Task ActivateCourseAsync(string fsTracking, Guid courseGuid)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddFsTrackingRequestHeader(fsTracking);
            // The route ends in CourseGuid=, so the guid is appended in its default hyphenated
            // form as a query value, and the post sends no body.
            using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_courseActivateRoute + courseGuid, null).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }

        public async Task DeactivateCourseAsync(string fsTracking, Guid courseGuid)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddFsTrackingRequestHeader(fsTracking);
            // Follows the same pattern as activation, against the deactivate route.
            using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_courseDeactivateRoute + courseGuid, null).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }

        public async Task RedeemCourseUsingCodeAsync(RedeemCourseParam courseActivationParam)
        {
            _zalrelorLiveClient.ClassicApiClient.ResetRequestHeaders();
            _zalrelorLiveClient.ClassicApiClient.AddJsonRequestHeader();
            _zalrelorLiveClient.ClassicApiClient.AddFsTrackingRequestHeader(courseActivationParam.FSTracking);

            // The whole parameter object is serialized as the body, so its tracking value travels
            // both in the header and in the JSON.
            using var content = new StringContent(JsonConvert.SerializeObject(courseActivationParam), Encoding.UTF8, "application/json");
            using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_courseActivationByCodeRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }
    }
}
