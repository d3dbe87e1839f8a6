/*
 * Runs the session, shot and competition clients against a live server. Each fact starts its own
 * sessions through StartSession or a competition, then plays shots, scores or ends sessions
 * against them. Shot calls return ShotId strings that must parse as GUIDs and differ from one
 * another. Assertions on the user's session list and count treat the token as seeing only the
 * sessions that the current test made. Refusals are read through StatusOf as HTTP status codes.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SytaTra.Models.Competition;
using SytaTra.Models.Sessions;
using SytaTra.Models.Shots;
using SytaTra.Services;
using Xunit;

namespace SytaTra.Tests
{
    public class SessionAndShotTests : LiveServerTests
    {
        private readonly SessionService _sessions;
        private readonly ShotService _shots;

        public SessionAndShotTests(LiveServerFixture server) : base(server)
        {
            _sessions = new SessionService(Client);
            _shots = new ShotService(Client);
        }

        /// <summary>
        /// Starts a plain session for the shared token and returns only its GUID, which most tests
        /// need.
        /// </summary>
        private async Task<Guid> StartSession()
        {
            return (await _sessions.StartSessionAsync(new StartSessionParams { AuthorizationToken = Token })).SessionGuid;
        }

        [Fact]
        public async Task StartsAndEndsASession()
        {
            var session = await StartSession();

            // Ending a session returns its id as text. The text must match Guid.ToString()
            // exactly, so the server's format and casing must agree with it.
            Assert.Equal(session.ToString(), await _sessions.EndSessionAsync(new EndSessionParams { AuthorizationToken = Token, SessionID = session }));
        }

        [Fact]
        public async Task StartsAndEndsAPlaySession()
        {
            var started = await _sessions.StartPlaySessionAsync(new StartPlaySessionParams { AuthorizationToken = Token, TrackingID = "machine-1", CourseGuid = FreeCourse });
            await _sessions.EndPlaySessionAsync(new EndPlaySessionParams { AuthorizationToken = Token, SessionID = started.SessionGuid });

            // A play session that has been ended is still listed among the user's sessions.
            Assert.Contains(started.SessionGuid, (await _sessions.GetUserSessionsAsync(Token)).SessionGuids);
        }

        [Fact]
        public async Task DeletesASession()
        {
            var session = await StartSession();

            await _sessions.DeleteSessionAsync(new DeleteSessionParams { AuthorizationToken = Token, SessionID = session });

            // After deletion the user has no sessions left, and ending the deleted session gives
            // 404.
            Assert.Empty((await _sessions.GetUserSessionsAsync(Token)).SessionGuids);
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _sessions.EndSessionAsync(new EndSessionParams { AuthorizationToken = Token, SessionID = session })));
        }

        [Fact]
        public async Task ListsAndCountsTheUsersSessions()
        {
            var sessions = new[] { await StartSession(), await StartSession() };

            // Both sides are sorted because the listing order of the user's sessions is not fixed
            // by this test.
            Assert.Equal(sessions.OrderBy(s => s), (await _sessions.GetUserSessionsAsync(Token)).SessionGuids.OrderBy(s => s));
            // The count matches the two sessions started just above, so it includes nothing from
            // other tests.
            Assert.Equal(2, (await _sessions.GetSessionCountAsync(new GetSessionCountParams { AuthorizationToken = Token })).Count);
        }

        [Fact]
        public async Task PlaysAShotWithBallAndClubData()
        {
            var session = await StartSession();

            var shot = await _shots.ShotPlayAsync(new ShotPlayParams { AuthorizationToken = Token, SessionID = session });
            var ball = await _shots.BallDataAsync(new BallDataParams { AuthorizationToken = Token, SessionID = session, LaunchAngleDeg = 12, SpinRpm = 2600 });
            // Club data attaches to an existing shot through the ShotId returned by ShotPlayAsync.
            await _shots.ClubDataAsync(new ClubDataParams { AuthorizationToken = Token, ShotId = shot.ShotId, HeadSpeedMps = 40, AngleOfAttackDeg = 1 });

            Assert.True(Guid.TryParse(shot.ShotId, out _));
            Assert.NotEqual(shot.ShotId, ball.ShotId);
            // A shot id with an extra character matches no shot and gives 404.
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _shots.ClubDataAsync(new ClubDataParams { AuthorizationToken = Token, ShotId = ball.ShotId + "x" })));
        }

        [Fact]
        public async Task ScoresAHole()
        {
            // A hole score is answered with a new GUID as a string.
            var score = await _shots.HoleScoreAsync(new HoleScoreParams { AuthorizationToken = Token, SessionID = await StartSession(), Hole = 3, Score = 4 });

            Assert.True(Guid.TryParse(score, out _));
        }

        [Fact]
        public async Task SubmitsCompetitionShots()
        {
            var competitions = new CompetitionService(Client);
            // An end date one day ahead keeps the competition open while the shots below are
            // submitted.
            var competition = await competitions.CreateCompetitionClosestToThePin(new CompetitionClosestToThePinParams { AuthorizationToken = Token, Name = "Pin", EndDate = DateTime.Today.AddDays(1) });
            var session = (await competitions.StartCompeteSessionAsync(new StartCompeteSessionParams { AuthorizationToken = Token, CompetitionGuid = competition })).SessionGuid;

            var pin = await _shots.ClosestToThePin(new ClosestToThePinParams { AuthorizationToken = Token, CompetitionGuid = competition, SessionID = session });
            var drive = await _shots.LongestDriveShot(new LongestDriveParams { AuthorizationToken = Token, CompetitionGuid = competition, SessionID = session });
            var skills = await _shots.SkillsChallengeShot(new SkillsChallengeParams { AuthorizationToken = Token, CompetitionGuid = competition, SessionID = session });

            // Each of the three competition shot types produces its own shot id.
            Assert.Equal(3, new[] { pin.ShotId, drive.ShotId, skills.ShotId }.Distinct().Count());
            // A valid session paired with an unknown competition GUID still gives 404.
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _shots.LongestDriveShot(new LongestDriveParams { AuthorizationToken = Token, CompetitionGuid = Guid.NewGuid(), SessionID = session })));
        }

        [Fact]
        public async Task RefusesAnEmptyTokenAndAnUnknownSession()
        {
            // A Guid.Empty token gives 401, and an unknown session or course GUID gives 404.
            Assert.Equal(HttpStatusCode.Unauthorized, await StatusOf(() => _sessions.StartSessionAsync(new StartSessionParams { AuthorizationToken = Guid.Empty })));
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _shots.ShotPlayAsync(new ShotPlayParams { AuthorizationToken = Token, SessionID = Guid.NewGuid() })));
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _sessions.StartPlaySessionAsync(new StartPlaySessionParams { AuthorizationToken = Token, CourseGuid = Guid.NewGuid() })));
        }
    }
}
