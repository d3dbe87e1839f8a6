namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has no members; nothing is read back from a redeem call.
    /// </summary>
    public class RedeemLicenseResponse
    {
    }
}
