/*
 * Runs the pro-session and club-recommendation clients against a live server, one xUnit fact per
 * behaviour. The constructor builds a SessionService and a RecommendationService over the
 * inherited Client, and every call passes the inherited Token. Tests create their own sessions
 * with fresh GUIDs and read them back through get, list and paging calls. Several assertions fix
 * the server's answers exactly, such as list order, result counts and catalogue contents. Refusals
 * are checked as HTTP status codes read through StatusOf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Models.Sessions.Pro;
using SytaTra.Services;
using Xunit;

namespace SytaTra.Tests
{
    public class ProAndRecommendationTests : LiveServerTests
    {
        private readonly SessionService _sessions;
        private readonly RecommendationService _recommendations;

        /// <summary>
        /// xUnit builds a new instance for each fact, so both services are fresh in every test
        /// while sharing the base class's Client.
        /// </summary>
        public ProAndRecommendationTests(LiveServerFixture server) : base(server)
        {
            _sessions = new SessionService(Client);
            _recommendations = new RecommendationService(Client);
        }

        [Fact]
        public async Task CreatesGetsAndListsProSessions()
        {
            // The app GUID is kept so that it can be used as a filter below. The second session
            // gets a different app GUID, so the filter must return the first session alone.
            var app = Guid.NewGuid();
            var first = await _sessions.CreateProSessionAsync(Token, new CreateSessionRequest { AppGuid = app });
            var second = await _sessions.CreateProSessionAsync(Token, new CreateSessionRequest { AppGuid = Guid.NewGuid() });

            Assert.Equal(app, (await _sessions.GetProSessionAsync(Token, first)).AppGuid);
            // The call with positional arguments 1 and 1 must return a one-item window holding
            // exactly the second session created here. This ties the assertion to the server's
            // ordering and to which pro sessions this token can see.
            Assert.Equal(new[] { second }, (await _sessions.ListProSessionsAsync(Token, 1, 1)).Sessions.Select(s => s.SessionGuid));
            Assert.Equal(new[] { first }, (await _sessions.ListProSessionsAsync(Token, appGuid: app)).Sessions.Select(s => s.SessionGuid));
        }

        [Fact]
        public async Task CreatesAndGetsProShots()
        {
            var session = await _sessions.CreateProSessionAsync(Token, new CreateSessionRequest { AppGuid = Guid.NewGuid() });

            var shot = await _sessions.CreateProShotAsync(Token, new CreateShotRequest { SessionGuid = session, LaunchAngleDeg = 12.5, SpinRpm = 2700 });
            var stored = await _sessions.GetProShotAsync(Token, shot);

            // One tuple checks that the stored shot has the same session, launch angle and spin
            // that were sent.
            Assert.Equal((session, 12.5, 2700.0), (stored.SessionGuid, stored.LaunchAngleDeg, stored.SpinRpm));
            // Creating a shot also records it on its session, and the session's shot list must
            // hold exactly that one shot.
            Assert.Equal(new[] { shot }, (await _sessions.GetProSessionAsync(Token, session)).ShotGuids);
        }

        [Fact]
        public async Task CreatesGetsAndPagesRecommendationSessions()
        {
            var created = new List<Guid>();
            // Twelve sessions are created in order so that both the window below and the
            // auto-paged listing can be checked against known positions.
            for (var i = 0; i < 12; i++)
            {
                created.Add(await _recommendations.CreateSessionAsync(Token));
            }

            var all = new List<Guid>();
            // The auto-paging enumerator fetches pages as it is iterated, and all its results are
            // collected here.
            await foreach (var session in _recommendations.ListSessionsAutoPagingAsync(Token))
            {
                all.Add(session.SessionGuid);
            }

            Assert.Equal(created[5], (await _recommendations.GetSessionAsync(Token, created[5])).SessionGuid);
            // Arguments 3 and 2 work as count and offset. With the twelve sessions above, the call
            // must return created[2], created[3] and created[4] in that order.
            Assert.Equal(created.Skip(2).Take(3), (await _recommendations.ListSessionsAsync(Token, 3, 2)).Select(s => s.SessionGuid));
            // The paged listing must equal the twelve created sessions exactly and in creation
            // order, so no other sessions may be visible under this token.
            Assert.Equal(created, all);
        }

        [Fact]
        public async Task RecommendsClubsForASession()
        {
            var session = await _recommendations.CreateSessionAsync(Token);

            var recommendation = await _recommendations.CreateClubRecommendationAsync(Token, session, new GamerInput { Handedness = Handedness.Left });
            var stored = await _recommendations.GetSessionAsync(Token, session);

            // A recommendation holds exactly three clubs.
            Assert.Equal(3, recommendation.Clubs.Count);
            Assert.Equal(Handedness.Left, stored.GamerInput.Handedness);
            // The stored session keeps the gamer input and the same clubs in the same order as the
            // returned recommendation.
            Assert.Equal(recommendation.Clubs.Select(c => c.ReferenceId), stored.Clubs.Select(c => c.ReferenceId));
            // A null gamer input raises ArgumentNullException rather than an HTTP error.
            await Assert.ThrowsAsync<ArgumentNullException>(() => _recommendations.CreateClubRecommendationAsync(Token, session, null));
        }

        [Fact]
        public async Task SearchesClubs()
        {
            var acme = await _recommendations.SearchClubsAsync(Token, new SearchClubsRequest { Brand = "Acme" });
            var arrow = await _recommendations.SearchClubsAsync(Token, new SearchClubsRequest { Brand = "Acme", Model = "Arrow" });

            // A brand-only search must return these two references in this order, while adding a
            // model narrows the result to one club.
            Assert.Equal(new[] { "ACME-ROCKET-D", "ACME-ARROW-D" }, acme.Select(c => c.ReferenceId));
            // Assert.Single confirms that exactly one club matched before its loft and shaft flex
            // are read.
            Assert.Equal((9.0, ShaftFlex.Regular), (Assert.Single(arrow).ClubHead.StatedLoft, arrow.Single().ClubShaft.Flex));
            // The value is sent whole: the '#' does not cut the query short.
            Assert.Empty(await _recommendations.SearchClubsAsync(Token, new SearchClubsRequest { Brand = "Acme", Model = "Arrow#2" }));
            // A request with no search fields is rejected with ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => _recommendations.SearchClubsAsync(Token, new SearchClubsRequest()));
        }

        [Fact]
        public async Task GivesBrandsAndImages()
        {
            // The brand list must be exactly these two names in this order.
            Assert.Equal(new[] { "Acme", "Birdie" }, (await _recommendations.GetClubBrandsAsync(Token)).Select(b => b.Name));
            Assert.Equal(2, (await _recommendations.GetClubBrandImagesAsync(Token, "Birdie")).Count());
            // The image URL path ends in the club reference in lower case.
            Assert.EndsWith("acme-arrow-d/face.png", Assert.Single(await _recommendations.GetClubImagesAsync(Token, "ACME-ARROW-D")).Url);
            // A whitespace-only brand and an empty reference are both treated as missing and raise
            // ArgumentNullException.
            await Assert.ThrowsAsync<ArgumentNullException>(() => _recommendations.GetClubBrandImagesAsync(Token, " "));
            await Assert.ThrowsAsync<ArgumentNullException>(() => _recommendations.GetClubImagesAsync(Token, ""));
        }

        [Fact]
        public async Task GivesTheOptimalsAtTheNearestHeadSpeed()
        {
            // With a head speed of 41.5 and an angle of attack of -3, the single row returned is
            // the one at head speed 40.
            var optimal = Assert.Single(await _recommendations.GetOptimalsAsync(Token, 41.5, -3));

            Assert.Equal((40.0, -3.0, 10.5, 3100.0), (optimal.HeadSpeedMs, optimal.AngleOfAttackDeg, optimal.LaunchAngleDeg, optimal.SpinRpm));
        }

        [Fact]
        public async Task GivesTheLatestPublication()
        {
            Assert.Equal("2026.3", (await _recommendations.GetLatestPublicationAsync(Token)).Version);
        }

        [Fact]
        public async Task RefusesAnEmptyTokenAndAnUnknownSession()
        {
            // A Guid.Empty token is refused as 401, and random session GUIDs on either service are
            // refused as 404.
            Assert.Equal(HttpStatusCode.Unauthorized, await StatusOf(() => _recommendations.CreateSessionAsync(Guid.Empty)));
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _recommendations.GetSessionAsync(Token, Guid.NewGuid())));
            Assert.Equal(HttpStatusCode.NotFound, await StatusOf(() => _sessions.GetProSessionAsync(Token, Guid.NewGuid())));
        }
    }
}
