namespace SytaTra.Models.Secure
{
    /// <summary>
    /// The key is returned as a single string.
    /// </summary>
    public class KeyExchangeResult
    {
        public string Key { get; set; }
    }
}
