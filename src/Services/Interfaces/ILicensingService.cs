/*
 * Declares async licence calls: listing a user's licences and, each with an authorization token,
 * activating or validating a ClientLicense into a LicenseResult, activating a dongle from a
 * request id and licence string, and deactivating and redeeming through request objects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SytaTra.Models.Licensing;

namespace SytaTra.Services.Interfaces
{
    public interface ILicensingService
    {
        Task<List<UserLicensesResponse>> GetUserLicenses(UserLicensesParams licensesParams);
        Task<LicenseResult> ActivateLicense(ClientLicense clientLicense, Guid authorizationToken);
        Task<string> ActivateDongle(Guid requestId, string license, Guid authorizationToken);
        Task<DeactivateLicenseResponse> Deactivate(DeactivateLicenseRequest deactivateLicense, Guid authorizationToken);
        Task<RedeemLicenseResponse> Redeem(RedeemLicenseRequest redeemLicense, Guid authorizationToken);
        Task<LicenseResult> ValidateLicense(ClientLicense clientLicense, Guid authorizationToken);
    }
}
