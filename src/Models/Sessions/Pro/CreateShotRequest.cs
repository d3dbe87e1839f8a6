using System;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    /// Same launch and spin fields as BallDataParams, but keyed by SessionGuid.
    /// </summary>
    public class CreateShotRequest
    {
        public Guid SessionGuid { get; set; }
        public double LaunchAngleDeg { get; set; }
        public double SpinRpm { get; set; }
    }
}
