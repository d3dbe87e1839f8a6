using System;

namespace SytaTra.Models.Shots
{
    /// <summary>
    /// Hole and Score are plain ints; no range is checked here.
    /// </summary>
    public class HoleScoreParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
        public int Hole { get; set; }
        public int Score { get; set; }
    }
}
