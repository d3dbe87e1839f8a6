namespace SytaTra.Models
{
    /// <summary>
    /// Code is a string, not a number; Message is free text.
    /// </summary>
    public class ErrorCode
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
