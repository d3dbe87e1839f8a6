namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// RequestID is a string here, while ICryptoService.RequestId is a Guid.
    /// </summary>
    public class LicenseRequest
    {
        public string License { get; set; }
        public string RequestID { get; set; }
    }
}
