namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// SoftwareVersion is the only member passed to ActivateLicense and ValidateLicense.
    /// </summary>
    public class ClientLicense
    {
        public string SoftwareVersion { get; set; }
    }
}
