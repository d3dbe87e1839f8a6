namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Only the Code is sent; the token goes to Redeem as a separate argument.
    /// </summary>
    public class RedeemLicenseRequest
    {
        public string Code { get; set; }
    }
}
