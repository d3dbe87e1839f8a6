using System;

namespace SytaTra.Models.Shots
{
    /// <summary>
    /// Same three ids as ClosestToThePinParams and LongestDriveParams.
    /// </summary>
    public class SkillsChallengeParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid CompetitionGuid { get; set; }
        public Guid SessionID { get; set; }
    }
}
