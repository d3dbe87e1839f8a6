/*
 * Runs license operations against a remote HTTP API through the shared clients of
 * ZALRELORLiveClient. ActivateLicense and ValidateLicense encrypt the ClientLicense with the
 * crypto service, keyed by the authorization token. They send it with a request id and decrypt the
 * License field of the reply with the same token. Listing, Deactivate and Redeem exchange plain
 * JSON on CoreApiClient, and ActivateDongle posts an already prepared license on ClassicApiClient.
 * Each CoreApiClient call resets that client's headers first, then puts the token on its own
 * request or content, and checks the response before deserializing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SytaTra.Clients;
using SytaTra.Exceptions;
using SytaTra.Extensions;
using SytaTra.Helpers;
using SytaTra.Models.Licensing;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;

namespace SytaTra.Services
{
	public class LicensingService : BaseService, ILicensingService
	{
		private readonly ZALRELORLiveClient _zalrelorLiveClient;
		private readonly ICryptoService _cryptoService;
		/// <summary>
		/// Has no leading slash because it is appended to BaseAddress by string concatenation. The
		/// routes below are passed to PostAsync, and their leading slash makes them resolve from
		/// the host root of BaseAddress.
		/// </summary>
		private const string _getUserLicensesRoute = "api/user/licenses";
		private const string _licenseActivateRoute = @"/api/license/activate";
		private const string _licenseDeactivateRoute = @"/api/license/deactivate";
		private const string _licenseValidateRoute = @"/api/license/validate";
		private const string _licenseRedeemRoute = @"/api/license/redeem";
		private const string _dongleRoute = @"/api/licensing/activate/dongle";

		public LicensingService(ZALRELORLiveClient zalrelorLiveClient, ICryptoService cryptoService)
		{
			_zalrelorLiveClient = zalrelorLiveClient;
			_cryptoService = cryptoService;
		}

		public async Task<List<UserLicensesResponse>> GetUserLicenses(UserLicensesParams licensesParams)
		{
			// CoreApiClient is shared by every call here, so headers left by an earlier call are
			// cleared before this request adds its own.
			_zalrelorLiveClient.CoreApiClient.ResetRequestHeaders();
			_zalrelorLiveClient.CoreApiClient.AddJsonRequestHeader();

			using HttpRequestMessage request = new HttpRequestMessage
			{
				RequestUri = new UriBuilder($"{_zalrelorLiveClient.CoreApiClient.BaseAddress}{_getUserLicensesRoute}")
				{
					Query = QueryParamBuilder.Create()
												.Add("licenseStatus", licensesParams.LicenseStatus)
												.Add("softwareType", licensesParams.SoftwareType)
												.Build()
				}.Uri,
				Method = HttpMethod.Get
			};

			// The token goes on this request only, not on the client's default headers, so it
			// cannot carry over into later calls.
			request.AddCoreAuthorizationRequestHeader(licensesParams.AuthorizationToken);

			using HttpResponseMessage response = await _zalrelorLiveClient.CoreApiClient.SendAsync(request).ConfigureAwait(false);
			// Runs before deserializing, so an error response is never read as a license list.
			await ValidateServerResponseAsync(response).ConfigureAwait(false);
			return await DeserializeData<List<UserLicensesResponse>>(response);
		}

		public async Task<LicenseResult> ActivateLicense(ClientLicense clientLicense, Guid authorizationToken)
		{
			// Throws before any encryption or network traffic, and an empty or whitespace version
			// counts as missing.
			if (string.IsNullOrWhiteSpace(clientLicense.SoftwareVersion))
				throw new SoftwareVersionIsRequiredException();

			_zalrelorLiveClient.CoreApiClient.ResetRequestHeaders();

			// The token is both the encryption key input and the authorization header, so the
			// server must decrypt with the same token it authorizes.
			var encryptedClientLicense = await _cryptoService.EncryptObject(clientLicense, authorizationToken);

			// The RequestID comes from the crypto service's current RequestId, not from the
			// caller, unlike ActivateDongle.
			var request = new LicenseRequest
			{
				License = encryptedClientLicense,
				RequestID = _cryptoService.RequestId.ToString()
			};

			using HttpContent requestContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
			// The header is set on the content headers because PostAsync takes no request message.
			requestContent.AddCoreAuthorizationRequestHeader(authorizationToken);
			using var response = await _zalrelorLiveClient.CoreApiClient.PostAsync(_licenseActivateRoute, requestContent).ConfigureAwait(false);
			await ValidateServerResponseAsync(response).ConfigureAwait(false);

			var encryptedLicenseResult = await DeserializeData<LicenseEncryptedResult>(response);

			// Only the License field of the reply is encrypted, and it is decrypted with the same
			// token that was used to encrypt the request.
			return await _cryptoService.DecryptJsonToObject<LicenseResult>(encryptedLicenseResult.License, authorizationToken).ConfigureAwait(false);
		}

		public async Task<string> ActivateDongle(Guid requestId, string license, Guid authorizationToken)
		{
			// Adds the token to the classic client's default headers without a reset, so it stays
			// on that client for later requests.
			_zalrelorLiveClient.ClassicApiClient.AddAuthorizationRequestHeader(authorizationToken);

			var request = new LicenseRequest
			{
				License = license,
				RequestID = requestId.ToString()
			};
			
			using HttpContent requestContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
			using var response = await _zalrelorLiveClient.ClassicApiClient.PostAsync(_dongleRoute, requestContent).ConfigureAwait(false);
			// The body is read as a JSON string literal whatever the status code, since no
			// response check runs here.
			return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
		}

		public async Task<DeactivateLicenseResponse> Deactivate(DeactivateLicenseRequest deactivateLicense, Guid authorizationToken)
		{
			_zalrelorLiveClient.CoreApiClient.ResetRequestHeaders();

			using HttpContent requestContent = new StringContent(JsonConvert.SerializeObject(deactivateLicense), Encoding.UTF8, "application/json");
			requestContent.AddCoreAuthorizationRequestHeader(authorizationToken);
			using var response = await _zalrelorLiveClient.CoreApiClient.PostAsync(_licenseDeactivateRoute, requestContent).ConfigureAwait(false);

			await ValidateServerResponseAsync(response).ConfigureAwait(false);
			return await DeserializeData<DeactivateLicenseResponse>(response).ConfigureAwait(false);
		}

		public async Task<RedeemLicenseResponse> Redeem(RedeemLicenseRequest redeemLicense, Guid authorizationToken)
		{
			_zalrelorLiveClient.CoreApiClient.ResetRequestHeaders();

			using HttpContent requestContent = new StringContent(JsonConvert.SerializeObject(redeemLicense), Encoding.UTF8, "application/json");
			requestContent.AddCoreAuthorizationRequestHeader(authorizationToken);
			using var response = await _zalrelorLiveClient.CoreApiClient.PostAsync(_licenseRedeemRoute, requestContent).ConfigureAwait(false);

			// As in Deactivate, the status is checked before the body is mapped to the response
			// type.
			await ValidateServerResponseAsync(response).ConfigureAwait(false);
			return await DeserializeData<RedeemLicenseResponse>(response).ConfigureAwait(false);
		}

		/// <summary>
		/// Follows the same steps as ActivateLicense, including the version check and the encrypted
		/// round trip, but posts to the validate route.
		/// </summary>
		public async Task<LicenseResult> ValidateLicense(ClientLicense clientLicense, Guid authorizationToken)
		{
			if (string.IsNullOrWhiteSpace(clientLicense.SoftwareVersion))
				throw new SoftwareVersionIsRequiredException();

			_zalrelorLiveClient.CoreApiClient.ResetRequestHeaders();

			var encryptedClientLicense = await _cryptoService.EncryptObject(clientLicense, authorizationToken);

			var request = new LicenseRequest
			{
				License = encryptedClientLicense,
				RequestID = _cryptoService.RequestId.ToString()
			};

			using HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
			httpContent.AddCoreAuthorizationRequestHeader(authorizationToken);
			using var response = await _zalrelorLiveClient.CoreApiClient.PostAsync(_licenseValidateRoute, httpContent).ConfigureAwait(false);

			await ValidateServerResponseAsync(response).ConfigureAwait(false);

			var encryptedLicenseResult = await DeserializeData<LicenseEncryptedResult>(response).ConfigureAwait(false);

			return await _cryptoService.DecryptJsonToObject<LicenseResult>(encryptedLicenseResult.License, authorizationToken).ConfigureAwait(false);
		}
	}
}
