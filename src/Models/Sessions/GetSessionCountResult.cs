namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Count is a plain int with no further breakdown.
    /// </summary>
    public class GetSessionCountResult
    {
        public int Count { get; set; }
    }
}
