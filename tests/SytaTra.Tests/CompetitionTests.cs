/*
 * Exercises CompetitionService against the in-process server: creating and renaming each
 * competition kind, fetching by guid or private code, filtering public lists, enrolling and
 * completing for a leaderboard, compete sessions and deletion. Get and CreateTournament wrap the
 * common calls and attach the per-test Token. The server is shared by the whole collection, so the
 * filter test isolates its data with a fresh application code and the private lookup uses a fresh
 * code. Failures are checked with StatusOf, which requires the call to throw HttpRequestException
 * and yields its status code.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SytaTra.Models.Competition;
using SytaTra.Models.Competition.Leaderboard;
using SytaTra.Models.Competition.Public;
using SytaTra.Services;
using Xunit;

namespace SytaTra.Tests
{
    public class CompetitionTests : LiveServerTests
    {
        private readonly CompetitionService _competitions;

        public CompetitionTests(LiveServerFixture server) : base(server)
        {
            _competitions = new CompetitionService(Client);
        }

        /// <summary>
        /// Reads one competition by guid with this test's token; later checks compare its Name,
        /// GameType and CompetitionGuid.
        /// </summary>
        private Task<PublicCompetitionResult> Get(Guid competition)
        {
            return _competitions.GetCompetition(new CompetitionParams { AuthorizationToken = Token, CompetitionGuid = competition });
        }

        /// <summary>
        /// Every tournament begins 30 days ago, so only endDate varies; the filter test uses +7
        /// days for an open tournament and -1 day for an expired one.
        /// </summary>
        private Task<Guid> CreateTournament(string applicationCode, string code, DateTime endDate)
        {
            return _competitions.CreateCompetitionTournament(new CompetitionTournamentParams
            {
                AuthorizationToken = Token, Name = "Open", ApplicationType = "Range", ApplicationCode = applicationCode,
                CompetitionCode = code, BeginDate = DateTime.Today.AddDays(-30), EndDate = endDate
            });
        }

        [Fact]
        public async Task CreatesAndUpdatesEachKind()
        {
            var tournament = new CompetitionTournamentParams { AuthorizationToken = Token, Name = "T" };
            var skills = new CompetitionSkillsChallengeParams { AuthorizationToken = Token, Name = "S" };
            var pin = new CompetitionClosestToThePinParams { AuthorizationToken = Token, Name = "C" };
            var drive = new CompetitionLongestDriveParams { AuthorizationToken = Token, Name = "L" };
            // Each create returns the new guid, which is stored back into its params object so the
            // same objects drive the updates.
            tournament.CompetitionGuid = await _competitions.CreateCompetitionTournament(tournament);
            skills.CompetitionGuid = await _competitions.CreateCompetitionSkillsChallenge(skills);
            pin.CompetitionGuid = await _competitions.CreateCompetitionClosestToThePin(pin);
            drive.CompetitionGuid = await _competitions.CreateCompetitionLongestDrive(drive);
            // Going through the base type appends to all four names, turning "T" into "T renamed"
            // and so on.
            foreach (var competition in new CompetitionBaseParams[] { tournament, skills, pin, drive })
            {
                competition.Name += " renamed";
            }

            await _competitions.UpdateCompetitionTournament(tournament);
            await _competitions.UpdateCompetitionSkillsChallenge(skills);
            await _competitions.UpdateCompetitionClosestToThePin(pin);
            await _competitions.UpdateCompetitionLongestDrive(drive);

            // The four reads are awaited in order, so stored lines up with the expected name and
            // game type arrays.
            var stored = new[] { await Get(tournament.CompetitionGuid), await Get(skills.CompetitionGuid), await Get(pin.CompetitionGuid), await Get(drive.CompetitionGuid) };
            Assert.Equal(new[] { "T renamed", "S renamed", "C renamed", "L renamed" }, stored.Select(c => c.Name));
            Assert.Equal(new[] { GameType.Tournament, GameType.SkillsChallenge, GameType.ClosestToThePin, GameType.LongestDrive }, stored.Select(c => c.GameType));
            // An update aimed at a guid that was never created must fail with 404.
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _competitions.UpdateCompetitionLongestDrive(new CompetitionLongestDriveParams { AuthorizationToken = Token, CompetitionGuid = Guid.NewGuid() })));
        }

        [Fact]
        public async Task GetsACompetitionByGuidAndAPrivateOneByCode()
        {
            // "P" plus a 32-hex-digit guid makes a code unique to this run, so the private lookup
            // can match only this tournament.
            var code = "P" + Guid.NewGuid().ToString("N");
            var competition = await CreateTournament("app", code, DateTime.Today);

            Assert.Equal(competition, (await Get(competition)).CompetitionGuid);
            Assert.Equal(competition, (await _competitions.GetPrivateCompetition(new PrivateCompetitionParams { AuthorizationToken = Token, CompetitionCode = code })).CompetitionGuid);
            // A random guid must give 404 rather than an empty result.
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => Get(Guid.NewGuid())));
        }

        [Fact]
        public async Task ListsPublicCompetitionsWithTheFilters()
        {
            // A fresh application code keeps the other competitions on the shared server out of
            // this test's results.
            var app = Guid.NewGuid().ToString();
            // Of the four tournaments only the first two may ever come back: the third has a
            // competition code, which marks it private, and the fourth has another application
            // code.
            var current = await CreateTournament(app, null, DateTime.Today.AddDays(7));
            var expired = await CreateTournament(app, null, DateTime.Today.AddDays(-1));
            await CreateTournament(app, "private-" + app, DateTime.Today.AddDays(7));
            await CreateTournament(Guid.NewGuid().ToString(), null, DateTime.Today.AddDays(7));
            var filter = new PublicCompetitionParams { AuthorizationToken = Token, GameType = GameType.Tournament, ApplicationType = "Range", ApplicationCode = app, BeginDate = DateTime.Today };

            var open = await _competitions.GetPublicCompetitions(filter);
            // With expired ones included, the yesterday-ending tournament joins the result
            // alongside the open one.
            filter.GetExpiredCompetitions = true;
            var all = await _competitions.GetPublicCompetitions(filter);
            // The game type is switched only after both queries, for the empty-result check below.
            filter.GameType = GameType.LongestDrive;

            Assert.Equal(new[] { current }, open.Select(c => c.CompetitionGuid));
            // Both sides are sorted because the order of the listing is not part of the check.
            Assert.Equal(new[] { current, expired }.OrderBy(c => c), all.Select(c => c.CompetitionGuid).OrderBy(c => c));
            Assert.Empty(await _competitions.GetPublicCompetitions(filter));
            // The begin date is sent with slashes under a culture whose date separator is a dot.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // GetExpiredCompetitions is still true, so the count of 2 means both tournaments are
            // still found under the new culture.
            filter.GameType = GameType.Tournament;
            Assert.Equal(2, (await _competitions.GetPublicCompetitions(filter)).Count);
        }

        [Fact]
        public async Task EnrollsCompletesAndRanksTheLeaderboard()
        {
            var competition = await CreateTournament("app", null, DateTime.Today);
            // User 3 enrolls but never completes, so no score is ever sent for that user.
            foreach (var (user, score) in new[] { (1, 70.0), (2, 85.0), (3, 0.0) })
            {
                await _competitions.Enroll(new EnrollParams { AuthorizationToken = Token, CompetitionGuid = competition, UserID = user });
                if (user != 3) await _competitions.Complete(new CompleteParams { AuthorizationToken = Token, CompetitionGuid = competition, UserID = user, Score = score });
            }

            // The leaderboard params carry no token, and a ResultSize of 5 is more than the number
            // of scored users.
            var top = await _competitions.GetCompetitionLeaderboard(new CompetitionLeaderboardParams { CompetitionGuid = competition, ResultSize = 5 });
            var first = await _competitions.GetCompetitionLeaderboard(new CompetitionLeaderboardParams { CompetitionGuid = competition, ResultSize = 1 });

            // Ranking is by score, highest first: user 2 with 85 is rank 1 and user 1 with 70 is
            // rank 2, while user 3, never completed, is absent.
            Assert.Equal(new[] { (1, 2, 85.0), (2, 1, 70.0) }, top.Results.Select(r => (r.Rank, r.UserID, r.Score)));
            // With ResultSize 1 only the top entry, user 2, is returned.
            Assert.Equal(2, Assert.Single(first.Results).UserID);
        }

        [Fact]
        public async Task StartsAndEndsACompeteSession()
        {
            var competition = await CreateTournament("app", null, DateTime.Today);

            // The SessionGuid returned by the start call is the id the end call needs.
            var started = await _competitions.StartCompeteSessionAsync(new StartCompeteSessionParams { AuthorizationToken = Token, CompetitionGuid = competition });
            await _competitions.EndSessionAsync(new EndCompeteSessionParams { AuthorizationToken = Token, SessionID = started.SessionGuid });

            // The ended session must still be listed among the sessions of the same token.
            Assert.Contains(started.SessionGuid, (await new SessionService(Client).GetUserSessionsAsync(Token)).SessionGuids);
            // Starting a session for an unknown competition must fail with 404.
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _competitions.StartCompeteSessionAsync(new StartCompeteSessionParams { AuthorizationToken = Token, CompetitionGuid = Guid.NewGuid() })));
        }

        [Fact]
        public async Task DeletesACompetition()
        {
            var competition = await CreateTournament("app", null, DateTime.Today);

            await _competitions.DeleteCompetition(new CompetitionDeleteParams { AuthorizationToken = Token, CompetitionGuid = competition });

            // After deletion, reading the same guid must fail with 404.
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => Get(competition)));
        }
    }
}
