namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has no members; a caller gets nothing back beyond the call completing.
    /// </summary>
    public class DeactivateLicenseResponse
    {
    }
}
