namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// The license travels as one string, as in LicenseRequest.
    /// </summary>
    public class DeactivateLicenseRequest
    {
        public string License { get; set; }
    }
}
