namespace SytaTra.Models.Shots
{
    /// <summary>
    /// ShotId is a string here, unlike the Guid ShotGuid in the Pro models.
    /// </summary>
    public class ClosestToThePinResult
    {
        public string ShotId { get; set; }
    }
}
