// Runs a few of the library's jobs against a server (the stand-in in stubs/LiveServer) and a
// local club database, and prints what came back.
// Usage: dotnet run --project example -- <server base address> <club database path> <password>
using System;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using SytaTra.Clients;
using SytaTra.Models.Competition;
using SytaTra.Models.Competition.Public;
using SytaTra.Models.Sessions;
using SytaTra.Models.Shots;
using SytaTra.Services;

// Reads args[0] to args[2] without checking, so fewer than three arguments throws
// IndexOutOfRangeException.
var address = new Uri(args[0]);
// A fresh random token each run; every call below sends this same one.
var token = Guid.NewGuid();
// The same base address is passed for both constructor arguments.
using var client = new ZALRELORLiveClient(address, address);

var sessions = new SessionService(client);
var session = await sessions.StartSessionAsync(new StartSessionParams { AuthorizationToken = token });
Console.WriteLine($"Started session {session.SessionGuid}");
var shot = await new ShotService(client).ShotPlayAsync(new ShotPlayParams { AuthorizationToken = token, SessionID = session.SessionGuid });
Console.WriteLine($"Played shot {shot.ShotId}");
// Ends the session with the SessionGuid that the shot was played in.
Console.WriteLine($"Ended session {await sessions.EndSessionAsync(new EndSessionParams { AuthorizationToken = token, SessionID = session.SessionGuid })}");

var competitions = new CompetitionService(client);
var tournament = await competitions.CreateCompetitionTournament(new CompetitionTournamentParams
{
    AuthorizationToken = token, Name = "Example Open", BeginDate = DateTime.Today, EndDate = DateTime.Today.AddDays(7)
});
Console.WriteLine($"Created tournament {tournament}");
// Lists only tournaments, starting from today.
foreach (var competition in await competitions.GetPublicCompetitions(new PublicCompetitionParams { AuthorizationToken = token, GameType = GameType.Tournament, BeginDate = DateTime.Today }))
{
    Console.WriteLine($"Public competition {competition.CompetitionGuid}: {competition.Name}, {competition.GameType}, ends {competition.EndDate:d}");
}

// args[2] is the password that opens the club database at args[1].
var reader = LocalClubDatabase.OpenReader(args[1], args[2]);
var candidates = await LocalClubDatabase.CreateClubRecommendationDataService(reader).GetClubCandidatesAsync(
    new GamerInput { Handedness = Handedness.Right }, new[] { DirectionTendency.Draw, DirectionTendency.Fade }, new[] { HandicapRange.LowFrom0To10 });
foreach (var club in candidates)
{
    // ClubHead and ClubShaft may be null; then their fields print as empty text.
    Console.WriteLine($"Club candidate {club.ReferenceId}: {club.ClubHead?.Brand} {club.ClubHead?.Model}, loft {club.ClubHead?.StatedLoft}, {club.ClubShaft?.Flex} shaft");
}
// Asks for 40 m/s head speed at a 0 degree angle of attack.
var optimal = await LocalClubDatabase.CreateOptimalShotDataService(reader).GetOptimalShotAsync(40, 0);
Console.WriteLine($"Optimal shot at 40 m/s, angle of attack 0: launch {optimal.LaunchAngleDeg} deg, spin {optimal.SpinRpm} rpm");
