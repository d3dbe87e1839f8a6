using System;

namespace SytaTra.Models.Shots
{
    /// <summary>
    /// Keyed by a string ShotId from an earlier shot result, not by session.
    /// </summary>
    public class ClubDataParams
    {
        public Guid AuthorizationToken { get; set; }
        public string ShotId { get; set; }
        public double HeadSpeedMps { get; set; }
        public double AngleOfAttackDeg { get; set; }
    }
}
