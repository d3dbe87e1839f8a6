namespace SytaTra.Models.Shots
{
    /// <summary>
    /// Only the string ShotId comes back.
    /// </summary>
    public class ShotBallResult
    {
        public string ShotId { get; set; }
    }
}
