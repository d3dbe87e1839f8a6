/*
 * Tests LeagueService listing, joining, leaving, season and leaderboard calls against the
 * in-process server, which must hold two leagues, "Monday Night Skins" and "Winter Match Play".
 * League finds one league by title, and Join sends that league's guid together with its join code.
 * Each test uses a random user id so its membership checks are not affected by other users.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SytaTra.Models.League;
using SytaTra.Services;
using Xunit;

namespace SytaTra.Tests
{
    public class LeagueTests : LiveServerTests
    {
        private readonly LeagueService _leagues;
        /// <summary>
        /// Next excludes its upper bound, so the largest id is int.MaxValue - 1 and _userId + 1
        /// still fits in an int.
        /// </summary>
        private readonly int _userId = Random.Shared.Next(1000, int.MaxValue);

        public LeagueTests(LiveServerFixture server) : base(server)
        {
            _leagues = new LeagueService(Client);
        }

        /// <summary>
        /// Assert.Single fails the test if no league or several leagues carry the title.
        /// </summary>
        private async Task<League> League(string title)
        {
            return Assert.Single(await _leagues.GetLeaguesAsync(new LeagueParams { Title = title }));
        }

        private Task Join(League league, int userId)
        {
            return _leagues.JoinLeagueAsync(new LeagueJoinParams { AuthorizationToken = Token, LeagueGuid = league.LeagueGuid, JoinCode = league.JoinCode, UserId = userId });
        }

        [Fact]
        public async Task ListsLeaguesWithFilters()
        {
            var all = await _leagues.GetLeaguesAsync(new LeagueParams());
            var weekly = await _leagues.GetLeaguesAsync(new LeagueParams { Type = "Weekly", ApplicationCode = "range" });

            // Unfiltered there are two leagues; Type "Weekly" with application code "range"
            // narrows the list to one.
            Assert.Equal(2, all.Count);
            Assert.Equal("Monday Night Skins", Assert.Single(weekly).Title);
            Assert.Single(await _leagues.GetLeaguesAsync(new LeagueParams { ResultSize = 1 }));
            // A lookup by guid must return the same league as the second entry of the full list.
            Assert.Equal(all[1].Title, Assert.Single(await _leagues.GetLeaguesAsync(new LeagueParams { LeagueGuid = all[1].LeagueGuid })).Title);
        }

        [Fact]
        public async Task JoinsAndLeavesALeague()
        {
            var league = await League("Monday Night Skins");

            await Join(league, _userId);
            var joined = await _leagues.GetUserLeaguesAsync(_userId, Token);
            await _leagues.LeaveLeagueAsync(new LeagueLeaveParams { AuthorizationToken = Token, LeagueGuid = league.LeagueGuid, UserId = _userId });

            Assert.Equal(league.LeagueGuid, Assert.Single(joined).LeagueGuid);
            Assert.Empty(await _leagues.GetUserLeaguesAsync(_userId, Token));
            // Only the local copy's code changes; Join sends it, and the server must refuse with
            // 403.
            league.JoinCode = "WRONG";
            Assert.Equal(HttpStatusCode.Forbidden, await StatusOf(() => Join(league, _userId)));
        }

        [Fact]
        public async Task GivesTheFullSeasonAndTheLeaderboard()
        {
            var league = await League("Winter Match Play");
            await Join(league, _userId);
            await Join(league, _userId + 1);

            var season = await _leagues.GetFullSeasonAsync(league.SeasonGuid);
            var leaderboard = await _leagues.GetLeaderboardAsync(new LeagueLeaderboardParams { SeasonGuid = league.SeasonGuid, ResultSize = 1 });

            Assert.Equal(league.LeagueGuid, season.LeagueGuid);
            // TakeLast(2) ignores any earlier members of the season; the two users joined here
            // must be the last two, in join order.
            Assert.Equal(new[] { _userId, _userId + 1 }, season.UserIds.TakeLast(2));
            // ResultSize 1 leaves one entry, ranked 1, and its user must be the first member of
            // the season.
            Assert.Equal((1, season.UserIds[0]), (Assert.Single(leaderboard.Entries).Rank, leaderboard.Entries[0].UserId));
        }
    }
}
