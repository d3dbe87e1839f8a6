/*
 * Declares async shot calls, each taking its own parameter object: club data with no result, play
 * and ball shots with typed results, a hole score as a string, and three competition shot kinds
 * with their own results.
 */
using System.Threading.Tasks;
using SytaTra.Models.Shots;

namespace SytaTra.Services.Interfaces
{
    public interface IShotService
    {
        Task ClubDataAsync(ClubDataParams clubDataParams);
        Task<ShotPlayResult> ShotPlayAsync(ShotPlayParams shotPlayParams);
        Task<ShotBallResult> BallDataAsync(BallDataParams ballDataParams);
        Task<string> HoleScoreAsync(HoleScoreParams holeScoreParams);
        Task<ClosestToThePinResult> ClosestToThePin(ClosestToThePinParams closestToThePinParams);
        Task<LongestDriveResult> LongestDriveShot(LongestDriveParams longestDriveParams);
        Task<SkillsChallengeResult> SkillsChallengeShot(SkillsChallengeParams skillsChallengeParams);
    }
}
