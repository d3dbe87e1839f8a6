namespace SytaTra.Models.Shots
{
    /// <summary>
    /// Only the new shot's string ShotId comes back.
    /// </summary>
    public class LongestDriveResult
    {
        public string ShotId { get; set; }
    }
}
