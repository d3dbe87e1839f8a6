namespace SytaTra.Models
{
    /// <summary>
    /// Wraps Data with status details; StatusCode here is a string, not HttpStatusCode.
    /// </summary>
    public class GenericResponseModel<T>
    {
        public T Data { get; set; }
        public string ReasonPhrase { get; set; }
        public string StatusCode { get; set; }
        public ErrorCode ErrorCode { get; set; }
    }
}
