/*
 * Checks key exchange, object encryption and the licensing calls built on them. A CryptoService
 * wraps a SecureService over the shared Client. The LicensingService is given that same
 * CryptoService instance, so its RequestId shows whether a key exchange took place. Activation and
 * validation are expected to reach the server and be refused with 403. A missing software version
 * must fail on the client before any request is sent.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SytaTra.Exceptions;
using SytaTra.Models.Licensing;
using SytaTra.Services;
using Xunit;

namespace SytaTra.Tests
{
    public class SecureAndLicensingTests : LiveServerTests
    {
        private readonly CryptoService _crypto;
        private readonly LicensingService _licensing;

        public SecureAndLicensingTests(LiveServerFixture server) : base(server)
        {
            // Licensing shares this CryptoService instance, which is what lets the tests inspect
            // RequestId after licensing calls.
            _crypto = new CryptoService(new SecureService(Client));
            _licensing = new LicensingService(Client, _crypto);
        }

        [Fact]
        public async Task ExchangesAKeyAndEncryptsAndDecryptsWithIt()
        {
            var requestId = await _crypto.KeyExchange(Token);

            var encrypted = await _crypto.EncryptObject(new ClientLicense { SoftwareVersion = "3.1" }, Token);

            // After KeyExchange, RequestId holds the id that the exchange returned.
            Assert.Equal(requestId, _crypto.RequestId);
            // Decrypting with the same token gives back the version that was encrypted.
            Assert.Equal("3.1", (await _crypto.DecryptJsonToObject<ClientLicense>(encrypted, Token)).SoftwareVersion);
        }

        [Fact]
        public async Task ListsNoUserLicences()
        {
            // With these filters the server returns an empty list rather than an error.
            Assert.Empty(await _licensing.GetUserLicenses(new UserLicensesParams { AuthorizationToken = Token, LicenseStatus = "Active", SoftwareType = "Simulator" }));
        }

        [Fact]
        public async Task RefusesActivationAndValidationThatTheServerDecrypted()
        {
            var activate = await Assert.ThrowsAsync<HttpRequestException>(() => _licensing.ActivateLicense(new ClientLicense { SoftwareVersion = "3.1" }, Token));
            var validate = await Assert.ThrowsAsync<HttpRequestException>(() => _licensing.ValidateLicense(new ClientLicense { SoftwareVersion = "3.2" }, Token));

            // Both calls surface the server's 403 as an HttpRequestException carrying that status
            // code.
            Assert.Equal((HttpStatusCode.Forbidden, HttpStatusCode.Forbidden), (activate.StatusCode, validate.StatusCode));
            // The refusal names the version, which the server read only by decrypting with the exchanged key.
            Assert.Contains("version 3.1", activate.Message);
            Assert.Contains("version 3.2", validate.Message);
        }

        [Fact]
        public async Task RequiresASoftwareVersionBeforeAnyRequest()
        {
            // A whitespace-only version and an unset version both count as missing.
            await Assert.ThrowsAsync<SoftwareVersionIsRequiredException>(() => _licensing.ActivateLicense(new ClientLicense { SoftwareVersion = " " }, Token));
            await Assert.ThrowsAsync<SoftwareVersionIsRequiredException>(() => _licensing.ValidateLicense(new ClientLicense(), Token));
            // RequestId is still Guid.Empty, which shows that the version check failed before any
            // key exchange was started.
            Assert.Equal(Guid.Empty, _crypto.RequestId);
        }

        [Fact]
        public async Task RefusesDeactivationAndRedemption()
        {
            Assert.Equal(HttpStatusCode.Forbidden, await StatusOf(() => _licensing.Deactivate(new DeactivateLicenseRequest { License = "licence" }, Token)));
            Assert.Equal(HttpStatusCode.Forbidden, await StatusOf(() => _licensing.Redeem(new RedeemLicenseRequest { Code = "CODE-1" }, Token)));
        }

        [Fact]
        public async Task GivesTheDongleRefusalAsTheMessage()
        {
            // Dongle activation returns the server's refusal as a message string instead of
            // throwing.
            Assert.Contains("refused", await _licensing.ActivateDongle(Guid.NewGuid(), "licence", Token));
        }
    }
}
