using System;

namespace SytaTra.Models.Shots
{
    /// <summary>
    /// Launch angle is in degrees and spin in rpm, as the names state.
    /// </summary>
    public class BallDataParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
        public double LaunchAngleDeg { get; set; }
        public double SpinRpm { get; set; }
    }
}
