namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the same two string fields as the filter in UserLicensesParams.
    /// </summary>
    public class UserLicensesResponse
    {
        public string LicenseStatus { get; set; }
        public string SoftwareType { get; set; }
    }
}
