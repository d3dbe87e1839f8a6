namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has no members; ActivateLicense and ValidateLicense return it only to signal completion.
    /// </summary>
    public class LicenseResult
    {
    }
}
