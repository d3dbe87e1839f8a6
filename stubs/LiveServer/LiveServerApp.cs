// Stand-in for the platform's remote classic and core APIs, which can't be had here. It keeps
// everything in memory, starts from seed.json, and answers every route that the library calls,
// computed from what it was sent and what it stored. The licence server it stands in for always
// refuses: no key, code, setting or date makes a licence or a licensed course pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using SytaTra.Extensions;
using SytaTra.Models;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Models.Competition;
using SytaTra.Models.Competition.Leaderboard;
using SytaTra.Models.Competition.Public;
using SytaTra.Models.Course;
using SytaTra.Models.League;
using SytaTra.Models.Licensing;
using SytaTra.Models.Secure;
using SytaTra.Models.Sessions;
using SytaTra.Models.Sessions.Pro;
using SytaTra.Models.Shots;
using RecommendationSessions = SytaTra.Models.ClubRecommendation.ListSessionsResponse;
using ProSessions = SytaTra.Models.Sessions.Pro.ListSessionsResponse;

namespace LiveServer
{
    public static class LiveServerApp
    {
        private const string CoreTokenHeader = "FSS-Authorization-Token";

        public class Seed
        {
            public List<CourseResult> Courses { get; set; }
            public List<League> Leagues { get; set; }
            public List<ClubModel> Clubs { get; set; }
            public Dictionary<string, List<string>> BrandImages { get; set; }
            public Dictionary<string, List<string>> ClubImages { get; set; }
            public List<OptimalModel> Optimals { get; set; }
            public List<PublicationResponse> Publications { get; set; }
        }

        /// <summary>
        /// Builds the app; the caller runs it (Program.cs) or starts it in-process (the tests).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
            var app = builder.Build();
            // One set of JSON options for the seed, the encrypted payloads and the HTTP bodies.
            var jsonOptions = app.Services.GetRequiredService<IOptions<Microsoft.AspNetCore.Http.Json.JsonOptions>>().Value.SerializerOptions;

            using var seedStream = typeof(LiveServerApp).Assembly.GetManifestResourceStream("LiveServer.seed.json");
            var seed = JsonSerializer.Deserialize<Seed>(seedStream, jsonOptions);

            // State, kept in memory; requests are served one at a time.
            var gate = new SemaphoreSlim(1);
            var keys = new Dictionary<Guid, string>();
            var sessions = new Dictionary<Guid, Guid>();
            var shots = new Dictionary<string, Guid>();
            var activeCourses = new HashSet<(string Tracking, Guid Course)>();
            var competitions = new Dictionary<Guid, PublicCompetitionResult>();
            var entries = new List<(Guid Competition, int User, double? Score)>();
            var members = seed.Leagues.ToDictionary(l => l.LeagueGuid, l => new List<int>());
            var proSessions = new Dictionary<Guid, (Guid Owner, PerformanceSessionModel Session)>();
            var proShots = new Dictionary<Guid, PerformanceShotModel>();
            var recommendationSessions = new List<(Guid Owner, SessionModel Session)>();

            app.Use(async (context, next) =>
            {
                // The library joins base addresses and routes as text, so paths may arrive as //api/...
                context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value ?? "", "/{2,}", "/"));
                await gate.WaitAsync();
                try { await next(context); }
                finally { gate.Release(); }
            });
            app.UseRouting();

            var user = app.MapGroup("").AddEndpointFilter(async (context, next) =>
                Token(context.HttpContext.Request) == Guid.Empty ? Results.Unauthorized() : await next(context));
            Func<EndpointFilterInvocationContext, EndpointFilterDelegate, ValueTask<object>> requireTracking = async (context, next) =>
                string.IsNullOrEmpty(context.HttpContext.Request.Headers["FS-Tracking"])
                    ? Results.Json(new ErrorCode { Code = "TrackingRequired", Message = "The FS-Tracking header is required." }, statusCode: 400)
                    : await next(context);
            var tracked = app.MapGroup("").AddEndpointFilter(requireTracking);

            bool OwnsSession(HttpRequest request, Guid session) => sessions.TryGetValue(session, out var owner) && owner == Token(request);

            IResult StartSession(HttpContext context)
            {
                var id = Guid.NewGuid();
                sessions[id] = Token(context.Request);
                context.Response.Headers["FS-SessionID"] = id.ToString();
                return Results.Ok();
            }

            IResult NewShot(HttpRequest request, Guid session)
            {
                if (!OwnsSession(request, session)) return Results.NotFound();
                var id = Guid.NewGuid().ToString();
                shots[id] = session;
                return Results.Json(id);
            }

            // Secure: a P-256 key exchange; the AES key is kept under the request id.
            app.MapPost("/api/security/keyexchange", (KeyExchangeParams p) =>
            {
                var keyPair = new SytaTra.Helpers.ECDiffieHellmanCng();
                keys[p.RequestId] = keyPair.GenerateSharedSecretSecureAPI(p.ClientPublicKey.HexToByteArray()).AsHexString();
                return Results.Json(keyPair.GetPublicKeyBytesForSecureAPI().AsHexString());
            });

            byte[] Aes256(Guid requestId, byte[] data, bool encrypt)
            {
                using var aes = Aes.Create();
                aes.Key = keys[requestId].HexToByteArray();
                return encrypt ? aes.EncryptCbc(data, requestId.ToByteArray()) : aes.DecryptCbc(data, requestId.ToByteArray());
            }

            // Licensing: the licence server always refuses.
            IResult Refuse(string what) => Results.Json($"{what} refused: no licence can be had from this server.", statusCode: 403);
            user.MapGet("/api/user/licenses", () => Results.Json(new List<UserLicensesResponse>()));
            foreach (var route in new[] { "/api/license/activate", "/api/license/validate" })
            {
                user.MapPost(route, (LicenseRequest p) =>
                {
                    ClientLicense license;
                    try
                    {
                        var plain = Aes256(Guid.Parse(p.RequestID), Convert.FromBase64String(p.License), false);
                        license = JsonSerializer.Deserialize<ClientLicense>(plain, jsonOptions);
                    }
                    catch (Exception)
                    {
                        return Results.Json("The licence could not be decrypted.", statusCode: 400);
                    }
                    return Refuse($"Licence for version {license.SoftwareVersion}");
                });
            }
            foreach (var route in new[] { "/api/license/deactivate", "/api/license/redeem", "/api/licensing/redeem", "/api/licensing/activate/dongle" })
            {
                app.MapPost(route, () => Refuse("Licence request"));
            }

            // Courses: free courses activate; licensed ones are refused.
            tracked.MapPost("/api/course/get", (HttpRequest request, JsonElement body) =>
            {
                var licenseType = body.TryGetProperty("licenseType", out var value) ? value.GetString() : null;
                return seed.Courses.Where(c => Matches(licenseType, c.LicenseType)).Select(c => new CourseResult
                {
                    CourseGuid = c.CourseGuid,
                    Name = c.Name,
                    LicenseType = c.LicenseType,
                    IsActive = activeCourses.Contains((request.Headers["FS-Tracking"], c.CourseGuid))
                }).ToList();
            });
            tracked.MapPost("/api/course/{action:regex(^(activate|deactivate)$)}", (HttpRequest request, string action, Guid courseGuid) =>
            {
                var course = seed.Courses.FirstOrDefault(c => c.CourseGuid == courseGuid);
                if (course == null) return Results.NotFound();
                if (action == "deactivate") activeCourses.Remove((request.Headers["FS-Tracking"], courseGuid));
                else if (string.IsNullOrEmpty(course.LicenseType)) activeCourses.Add((request.Headers["FS-Tracking"], courseGuid));
                else return Refuse($"Course {course.Name}");
                return Results.Ok();
            });
            user.MapGet("/api/course/licenses", (HttpRequest request) =>
            {
                if (!Guid.TryParse(request.Headers["RequestId"], out var requestId) || !keys.ContainsKey(requestId))
                    return Results.Json(new ErrorCode { Code = "UnknownRequestId", Message = "No key was exchanged for this request." }, statusCode: 400);
                // No course licence can be had, so the user's list is always empty.
                var licenses = JsonSerializer.SerializeToUtf8Bytes(new List<CourseLicensesResponse>(), jsonOptions);
                return Results.Json(Convert.ToBase64String(Aes256(requestId, licenses, true)));
            }).AddEndpointFilter(requireTracking);

            // Sessions.
            user.MapPost("/api/session/start", (HttpContext context, StartSessionParams p) => StartSession(context));
            user.MapPost("/api/session/play/start", (HttpContext context, StartPlaySessionParams p) =>
                seed.Courses.Any(c => c.CourseGuid == p.CourseGuid) ? StartSession(context) : Results.NotFound());
            user.MapPost("/api/session/compete/start", (HttpContext context, StartCompeteSessionParams p) =>
                competitions.ContainsKey(p.CompetitionGuid) ? StartSession(context) : Results.NotFound());
            user.MapGet("/api/session/end", (HttpRequest request, Guid sessionId) =>
                OwnsSession(request, sessionId) ? Results.Json(sessionId.ToString()) : Results.NotFound());
            user.MapPost("/api/session/play/end", (HttpRequest request, EndPlaySessionParams p) =>
                OwnsSession(request, p.SessionID) ? Results.Ok() : Results.NotFound());
            user.MapDelete("/api/session", (HttpRequest request, [FromBody] DeleteSessionParams p) =>
                OwnsSession(request, p.SessionID) && sessions.Remove(p.SessionID) ? Results.Ok() : Results.NotFound());
            user.MapGet("/api/session/user", (HttpRequest request) =>
                new GetUserSessionsResult { SessionGuids = sessions.Where(s => s.Value == Token(request)).Select(s => s.Key).ToList() });
            user.MapPost("/api/session/count", (HttpRequest request, GetSessionCountParams p) =>
                new GetSessionCountResult { Count = sessions.Count(s => s.Value == Token(request)) });

            // Shots.
            user.MapPost("/api/shot/play", (HttpRequest request, ShotPlayParams p) => NewShot(request, p.SessionID));
            user.MapPost("/api/shot/balldata", (HttpRequest request, BallDataParams p) => NewShot(request, p.SessionID));
            user.MapPost("/api/shot/play/scorehole", (HttpRequest request, HoleScoreParams p) => NewShot(request, p.SessionID));
            user.MapPost("/api/shot/clubdata", (HttpRequest request, ClubDataParams p) =>
                p.ShotId != null && shots.TryGetValue(p.ShotId, out var session) && OwnsSession(request, session) ? Results.Ok() : Results.NotFound());
            user.MapPost("/api/shot/fpc/{kind:regex(^(closesttothepin|longestdrive|skillchallenge)$)}", (HttpRequest request, ClosestToThePinParams p) =>
                competitions.ContainsKey(p.CompetitionGuid) ? NewShot(request, p.SessionID) : Results.NotFound());

            // Competitions: the route's kind is the game type.
            user.MapPost("/api/competition/{kind:regex(^(tournament|skillschallenge|closesttothepin|longestdrive)$)}/{action:regex(^(create|update)$)}", (string kind, string action, PublicCompetitionResult p) =>
            {
                if (action == "create") p.CompetitionGuid = Guid.NewGuid();
                else if (!competitions.ContainsKey(p.CompetitionGuid)) return Results.NotFound();
                p.GameType = Enum.Parse<GameType>(kind, true);
                competitions[p.CompetitionGuid] = p;
                return action == "create" ? Results.Json(p.CompetitionGuid) : Results.Ok();
            });
            user.MapGet("/api/competition", (Guid competitionGuid) =>
                competitions.TryGetValue(competitionGuid, out var competition) ? Results.Json(competition) : Results.NotFound());
            user.MapGet("/api/competition/private", (string competitionCode) =>
                competitions.Values.FirstOrDefault(c => c.CompetitionCode != null && c.CompetitionCode == competitionCode) is { } competition
                    ? Results.Json(competition) : Results.NotFound());
            user.MapGet("/api/competition/public", (string gameType, string applicationType, string applicationCode, bool getExpiredCompetitions, string beginDate) =>
            {
                var begin = DateTime.ParseExact(beginDate, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                return competitions.Values.Where(c => string.IsNullOrEmpty(c.CompetitionCode)
                    && Matches(gameType, c.GameType.ToString()) && Matches(applicationType, c.ApplicationType) && Matches(applicationCode, c.ApplicationCode)
                    && (getExpiredCompetitions || c.EndDate >= begin)).ToList();
            });
            user.MapPost("/api/competition/delete", ([FromQuery] Guid competitionGuid) =>
                competitions.Remove(competitionGuid) ? Results.Ok() : Results.NotFound());
            user.MapPost("/api/competition/enroll", (EnrollParams p) =>
            {
                if (!competitions.ContainsKey(p.CompetitionGuid)) return Results.NotFound();
                if (!entries.Any(e => e.Competition == p.CompetitionGuid && e.User == p.UserID)) entries.Add((p.CompetitionGuid, p.UserID, null));
                return Results.Ok();
            });
            user.MapPost("/api/competition/complete", (CompleteParams p) =>
            {
                if (!competitions.ContainsKey(p.CompetitionGuid)) return Results.NotFound();
                entries.RemoveAll(e => e.Competition == p.CompetitionGuid && e.User == p.UserID);
                entries.Add((p.CompetitionGuid, p.UserID, p.Score));
                return Results.Ok();
            });
            app.MapGet("/api/competition/leaderboard", (Guid competitionGuid, int resultSize) =>
                competitions.ContainsKey(competitionGuid)
                    ? Results.Json(new CompetitionLeaderboardResults
                    {
                        CompetitionGuid = competitionGuid,
                        Results = entries.Where(e => e.Competition == competitionGuid && e.Score.HasValue).OrderByDescending(e => e.Score).Take(resultSize)
                            .Select((e, i) => new CompetitionLeaderboardResult { Rank = i + 1, UserID = e.User, Score = e.Score.Value }).ToList()
                    })
                    : Results.NotFound());

            // Leagues.
            app.MapGet("/api/league", (string type, string title, string joinCode, string applicationCode, int? resultSize, Guid? leagueGuid) =>
                seed.Leagues.Where(l => Matches(type, l.Type) && Matches(title, l.Title) && Matches(joinCode, l.JoinCode)
                    && Matches(applicationCode, l.ApplicationCode) && (leagueGuid == null || l.LeagueGuid == leagueGuid))
                    .Take(resultSize ?? int.MaxValue).ToList());
            user.MapPost("/api/league/join", (LeagueJoinParams p) =>
            {
                var league = seed.Leagues.FirstOrDefault(l => l.LeagueGuid == p.LeagueGuid);
                if (league == null) return Results.NotFound();
                if (league.JoinCode != p.JoinCode) return Results.Json("The join code is wrong.", statusCode: 403);
                if (!members[league.LeagueGuid].Contains(p.UserId)) members[league.LeagueGuid].Add(p.UserId);
                return Results.Ok();
            });
            user.MapPost("/api/league/leave", (LeagueLeaveParams p) =>
                members.TryGetValue(p.LeagueGuid, out var leagueMembers) && leagueMembers.Remove(p.UserId) ? Results.Ok() : Results.NotFound());
            user.MapGet("/api/league/user", (int userId) => seed.Leagues.Where(l => members[l.LeagueGuid].Contains(userId)).ToList());
            app.MapGet("/api/league/season", (Guid seasonGuid) =>
                seed.Leagues.FirstOrDefault(l => l.SeasonGuid == seasonGuid) is { } league
                    ? Results.Json(new FullSeason { SeasonGuid = seasonGuid, LeagueGuid = league.LeagueGuid, UserIds = members[league.LeagueGuid] })
                    : Results.NotFound());
            app.MapGet("/api/league/leaderboard", (Guid seasonGuid, int? resultSize) =>
                seed.Leagues.FirstOrDefault(l => l.SeasonGuid == seasonGuid) is { } league
                    ? Results.Json(new LeagueLeaderboard
                    {
                        SeasonGuid = seasonGuid,
                        Entries = members[league.LeagueGuid].Take(resultSize ?? int.MaxValue).Select((u, i) => new LeagueLeaderboardEntry { Rank = i + 1, UserId = u }).ToList()
                    })
                    : Results.NotFound());

            // Pro sessions and shots.
            user.MapPost("/api/session/pro", (HttpRequest request, CreateSessionRequest p) =>
            {
                var session = new PerformanceSessionModel { SessionGuid = Guid.NewGuid(), AppGuid = p.AppGuid, ShotGuids = new List<Guid>() };
                proSessions[session.SessionGuid] = (Token(request), session);
                return Results.Json(session.SessionGuid.ToString());
            });
            user.MapGet("/api/session/pro/{sessionGuid:guid}", (HttpRequest request, Guid sessionGuid) =>
                proSessions.TryGetValue(sessionGuid, out var s) && s.Owner == Token(request) ? Results.Json(s.Session) : Results.NotFound());
            user.MapGet("/api/session/pro", (HttpRequest request, int pageIndex, int pageSize, Guid? appGuid) => new ProSessions
            {
                Sessions = proSessions.Values.Where(s => s.Owner == Token(request) && (appGuid == null || s.Session.AppGuid == appGuid))
                    .Select(s => s.Session).Skip(pageIndex * pageSize).Take(pageSize).ToList()
            });
            user.MapPost("/api/session/pro/shot", (HttpRequest request, CreateShotRequest p) =>
            {
                if (!proSessions.TryGetValue(p.SessionGuid, out var s) || s.Owner != Token(request)) return Results.NotFound();
                var shot = new PerformanceShotModel { ShotGuid = Guid.NewGuid(), SessionGuid = p.SessionGuid, LaunchAngleDeg = p.LaunchAngleDeg, SpinRpm = p.SpinRpm };
                proShots[shot.ShotGuid] = shot;
                s.Session.ShotGuids.Add(shot.ShotGuid);
                return Results.Json(shot.ShotGuid.ToString());
            });
            user.MapGet("/api/session/pro/shot/{shotGuid:guid}", (HttpRequest request, Guid shotGuid) =>
                proShots.TryGetValue(shotGuid, out var shot) && proSessions[shot.SessionGuid].Owner == Token(request) ? Results.Json(shot) : Results.NotFound());

            // Remote club recommendation.
            SessionModel RecommendationSession(HttpRequest request, Guid sessionGuid) =>
                recommendationSessions.FirstOrDefault(s => s.Owner == Token(request) && s.Session.SessionGuid == sessionGuid).Session;
            user.MapPost("/api/recommendation/session", (HttpRequest request) =>
            {
                var session = new SessionModel { SessionGuid = Guid.NewGuid() };
                recommendationSessions.Add((Token(request), session));
                return new CreateSessionResponse { SessionGuid = session.SessionGuid };
            });
            user.MapGet("/api/recommendation/session/{sessionGuid:guid}", (HttpRequest request, Guid sessionGuid) =>
                RecommendationSession(request, sessionGuid) is { } session ? Results.Json(session) : Results.NotFound());
            user.MapGet("/api/recommendation/session", (HttpRequest request, int limit, int offset) => new RecommendationSessions
            {
                Sessions = recommendationSessions.Where(s => s.Owner == Token(request)).Select(s => s.Session).Skip(offset).Take(limit).ToList()
            });
            user.MapPost("/api/recommendation/session/{sessionGuid:guid}/clubs", (HttpRequest request, Guid sessionGuid, GamerInput gamerInput) =>
            {
                if (RecommendationSession(request, sessionGuid) is not { } session) return Results.NotFound();
                session.GamerInput = gamerInput;
                session.Clubs = seed.Clubs;
                return Results.Json(new ClubRecommendationResponse { SessionGuid = sessionGuid, Clubs = session.Clubs });
            });
            user.MapGet("/api/recommendation/clubs", (HttpRequest request) => new SearchClubsResponse
            {
                // Each query argument names a club head property that must match.
                Clubs = seed.Clubs.Where(c => request.Query.All(q =>
                    string.Equals(typeof(ClubHeadModel).GetProperty(q.Key)?.GetValue(c.ClubHead)?.ToString(), q.Value, StringComparison.OrdinalIgnoreCase))).ToList()
            });
            user.MapGet("/api/recommendation/clubs/brands", () =>
                seed.Clubs.Select(c => c.ClubHead.Brand).Distinct().Select(b => new ClubBrandModel { Name = b }).ToList());
            user.MapGet("/api/recommendation/clubs/brands/{name}/images", (string name) =>
                seed.BrandImages.TryGetValue(name, out var urls) ? Results.Json(urls.Select(u => new ClubBrandImageModel { Url = u })) : Results.NotFound());
            user.MapGet("/api/recommendation/clubs/{referenceId}/images", (string referenceId) =>
                seed.ClubImages.TryGetValue(referenceId, out var urls) ? Results.Json(urls.Select(u => new ClubImageModel { Url = u })) : Results.NotFound());
            user.MapGet("/api/recommendation/optimal", (double headSpeedMs, double angleOfAttackDeg) =>
            {
                var rows = seed.Optimals.Where(o => o.AngleOfAttackDeg == angleOfAttackDeg).ToList();
                var nearest = rows.OrderBy(o => Math.Abs(o.HeadSpeedMs - headSpeedMs)).FirstOrDefault()?.HeadSpeedMs;
                return new GetOptimalsResponse { Optimals = rows.Where(o => o.HeadSpeedMs == nearest).ToList() };
            });
            user.MapGet("/api/recommendation/publication", () => seed.Publications.OrderByDescending(p => p.PublishedOn).First());

            return app;
        }

        /// <summary>
        /// The caller's token: FSS-Authorization-Token on core routes, Authorization: Bearer on classic ones.
        /// </summary>
        private static Guid Token(HttpRequest request)
        {
            var value = request.Headers[CoreTokenHeader].ToString();
            if (string.IsNullOrEmpty(value)) value = request.Headers.Authorization.ToString().Replace("Bearer ", "");
            return Guid.TryParse(value, out var token) ? token : Guid.Empty;
        }

        private static bool Matches(string filter, string value)
        {
            return string.IsNullOrEmpty(filter) || string.Equals(filter, value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
