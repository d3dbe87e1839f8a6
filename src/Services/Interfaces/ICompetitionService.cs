using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SytaTra.Models.Competition;
using SytaTra.Models.Competition.Leaderboard;
using SytaTra.Models.Competition.Public;

namespace SytaTra.Services.Interfaces
{
    public interface ICompetitionService
    {
        Task<StartSessionCompeteResult> StartCompeteSessionAsync(StartCompeteSessionParams startCompeteSessionParams);
        /// <summary>
        /// Takes EndCompeteSessionParams, not the session service's EndSessionParams.
        /// </summary>
        Task EndSessionAsync(EndCompeteSessionParams endSessionParams);
        Task Enroll(EnrollParams enrollParams);
        Task Complete(CompleteParams completeParams);
        /// <summary>
        /// Public and private lookups both return PublicCompetitionResult.
        /// </summary>
        Task<PublicCompetitionResult> GetCompetition(CompetitionParams competitionParams);
        Task<List<PublicCompetitionResult>> GetPublicCompetitions(PublicCompetitionParams publicCompetitionsParams);
        Task<PublicCompetitionResult> GetPrivateCompetition(PrivateCompetitionParams privateCompetitionsParams);
        /// <summary>
        /// The leaderboard params carry no authorization token.
        /// </summary>
        Task<CompetitionLeaderboardResults> GetCompetitionLeaderboard(CompetitionLeaderboardParams leaderboardParams);
        /// <summary>
        /// Each create call returns the new competition's Guid.
        /// </summary>
        Task<Guid> CreateCompetitionTournament(CompetitionTournamentParams tournamentParams);
        Task<Guid> CreateCompetitionSkillsChallenge(CompetitionSkillsChallengeParams skillsChallengeParams);
        Task<Guid> CreateCompetitionClosestToThePin(CompetitionClosestToThePinParams closestToThePinParams);
        Task<Guid> CreateCompetitionLongestDrive(CompetitionLongestDriveParams longestDriveParams);
        /// <summary>
        /// Updates reuse the create param types; CompetitionGuid comes from CompetitionBaseParams
        /// and selects the competition to change.
        /// </summary>
        Task UpdateCompetitionTournament(CompetitionTournamentParams tournamentParams);
        Task UpdateCompetitionSkillsChallenge(CompetitionSkillsChallengeParams skillsChallengeParams);
        Task UpdateCompetitionClosestToThePin(CompetitionClosestToThePinParams closestToThePinParams);
        Task UpdateCompetitionLongestDrive(CompetitionLongestDriveParams longestDriveParams);
        Task DeleteCompetition(CompetitionDeleteParams deleteCompetitionParams);
    }
}
