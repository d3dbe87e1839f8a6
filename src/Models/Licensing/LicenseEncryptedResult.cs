namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// The license arrives as a single string with no separate key or id.
    /// </summary>
    public class LicenseEncryptedResult
    {
        public string License { get; set; }
    }
}
