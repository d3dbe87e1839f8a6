namespace SytaTra.Models.Shots
{
    /// <summary>
    /// ShotId is a string; Program prints it as it is.
    /// </summary>
    public class ShotPlayResult
    {
        public string ShotId { get; set; }
    }
}
