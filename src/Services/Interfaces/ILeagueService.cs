/*
 * Declares async league calls: joining and leaving through parameter objects, listing leagues by
 * filter or by user id and token, and reading a full season or a leaderboard.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SytaTra.Models.League;

namespace SytaTra.Services.Interfaces
{
    public interface ILeagueService
    {
        Task JoinLeagueAsync(LeagueJoinParams joinParams);
        Task LeaveLeagueAsync(LeagueLeaveParams leaveParams);
        Task<List<League>> GetLeaguesAsync(LeagueParams leagueParams);
        Task<List<League>> GetUserLeaguesAsync(int userId, Guid authToken);
        Task<FullSeason> GetFullSeasonAsync(Guid seasonGuid);
        Task<LeagueLeaderboard> GetLeaderboardAsync(LeagueLeaderboardParams leaderboardParams);
    }
}
