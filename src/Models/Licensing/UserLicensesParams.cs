using System;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// LicenseStatus and SoftwareType are strings, and the response has the same fields.
    /// </summary>
    public class UserLicensesParams
    {
        public Guid AuthorizationToken { get; set; }
        public string LicenseStatus { get; set; }
        public string SoftwareType { get; set; }
    }
}
