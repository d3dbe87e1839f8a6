/*
 * Reads the workbook built by ClubDatabaseFile through LocalClubDatabase and checks the reader,
 * the recommendation data service and the optimal-shot service. One reader is built lazily and
 * shared by every test in the class, so the encrypted file is written and parsed once. Candidates
 * runs the candidate search for a single hand, tendency and handicap range. The expected
 * candidates follow from the hand flags, tendencies, handicap ranges and test shots in
 * ClubDatabaseFile.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using SytaTra.Enums.ClubRecommendation;
using SytaTra.Services;
using SytaTra.Services.Interfaces;
using Xunit;

namespace SytaTra.Tests
{
    public class LocalClubDatabaseTests
    {
        /// <summary>
        /// Lazy defers creating the file until the first test needs it, and the static field makes
        /// every test use the same parsed data.
        /// </summary>
        private static readonly Lazy<ILocalClubDbReaderService> Reader =
            new Lazy<ILocalClubDbReaderService>(() => LocalClubDatabase.OpenReader(ClubDatabaseFile.Create(), ClubDatabaseFile.Password));

        private static async Task<ClubModel[]> Candidates(Handedness hand, DirectionTendency tendency, HandicapRange range)
        {
            var candidates = await LocalClubDatabase.CreateClubRecommendationDataService(Reader.Value)
                .GetClubCandidatesAsync(new GamerInput { Handedness = hand }, new[] { tendency }, new[] { range });
            return candidates.ToArray();
        }

        [Fact]
        public void ReadsTheProtectedClubDatabase()
        {
            var reader = Reader.Value;

            var club = reader.GetClubs().Single(c => c.Id == "C1");
            Assert.Equal(new[] { "C1", "C2", "C3", "C4" }, reader.GetClubs().Select(c => c.Id));
            Assert.Equal(("H1", ShaftFlex.Stiff, "G1"), (club.Clubhead.Id, club.Shaft.Flex, club.Grip.Id));
            Assert.Equal(new[] { Kickpoint.Low, Kickpoint.Mid }, club.Shaft.Kickpoint);
            Assert.Equal(3, reader.GetTestShots().Count);
            // 69 × 21 = 1449 optimal-data rows are expected.
            Assert.Equal(69 * 21, reader.GetOptimalData().Count);
            Assert.Contains(reader.GetOptimalData(), o => o.HeadSpeed == 129 && o.AngleOfAttack == 10 && o.LaunchAngle == 12.1 && o.Spin == 775);
            // "20x0" cannot be read as an Int32, and H3 sits in sheet row 4 behind the header. The
            // empty cells produce no error, so this is the only one.
            Assert.Equal("Error in sheet: Clubheads, row # 4. Trying to process value: 20x0 as System.Int32", Assert.Single(reader.GetAllErrors()));
        }

        [Fact]
        public async Task GivesCandidatesAveragesHeadIdAndOptimalShot()
        {
            var data = LocalClubDatabase.CreateClubRecommendationDataService(Reader.Value);

            // Only C1 fits: H1 is right-handed with Draw and 0-10. H2 lacks Draw, H3 targets 20+,
            // and H4 has only Fade.
            var candidate = Assert.Single(await Candidates(Handedness.Right, DirectionTendency.Draw, HandicapRange.LowFrom0To10));
            var averages = await data.GetAvgLaunchAnglesAndSpinRatesAsync(new[] { "H1", "H2" });
            var optimal = await LocalClubDatabase.CreateOptimalShotDataService(Reader.Value).GetOptimalShotAsync(40, 0);

            Assert.Equal(("C1", "H1", "Rocket", ShaftFlex.Stiff), (candidate.ReferenceId, candidate.ClubHead.ReferenceId, candidate.ClubHead.Model, candidate.ClubShaft.Flex));
            Assert.Equal((13.0, 2600.0), (averages["H1"].LaunchAngle, averages["H1"].SpinRate));
            Assert.Equal((11.0, 2400.0), (averages["H2"].LaunchAngle, averages["H2"].SpinRate));
            // The lowercase "c2" still finds club C2's head H2.
            Assert.Equal("H2", await data.GetClubHeadReferenceIdAsync("c2"));
            // 40 m/s is about 89.5 mph: the 89 mph row of the chart.
            Assert.Equal((11.1, 2775.0), (optimal.LaunchAngleDeg, optimal.SpinRpm));
            // An angle of attack between the chart's whole degrees takes the nearest one.
            optimal = await LocalClubDatabase.CreateOptimalShotDataService(Reader.Value).GetOptimalShotAsync(40, 0.4);
            Assert.Equal((11.1, 2775.0), (optimal.LaunchAngleDeg, optimal.SpinRpm));
        }

        [Fact]
        public async Task ClubheadWithTwoDirectionTendenciesIsKept()
        {
            Assert.Equal(new[] { DirectionTendency.Draw, DirectionTendency.Fade }, Reader.Value.GetClubheads().Single(h => h.Id == "H1").DirectionTendencyList);
            // H1's second tendency and second handicap range also match, so both values of each
            // list are in use.
            Assert.Equal("C1", Assert.Single(await Candidates(Handedness.Right, DirectionTendency.Fade, HandicapRange.From11To15)).ReferenceId);
        }

        [Fact]
        public void RowsWithEmptyHandicapKickpointOrTorqueCellsAreKept()
        {
            var shaft = Reader.Value.GetShafts().Single(s => s.Id == "S2");

            // An empty handicap cell becomes an empty list, not an error.
            Assert.Empty(Reader.Value.GetClubheads().Single(h => h.Id == "H4").TargetHandicapRangeList);
            Assert.Equal((0, 0), (shaft.Kickpoint.Count, shaft.Torque.Count));
            // Club C4 refers to the same shaft object that GetShafts returns.
            Assert.Same(shaft, Reader.Value.GetClubs().Single(c => c.Id == "C4").Shaft);
        }

        [Fact]
        public async Task ClubWhoseHeadIsNotMadeForTheHandIsLeftOut()
        {
            // H1 is marked "no" for the left hand, which leaves out C1. H2 is left-handed but has
            // only Straight, so Draw finds nothing.
            Assert.Empty(await Candidates(Handedness.Left, DirectionTendency.Draw, HandicapRange.LowFrom0To10));
            Assert.Equal("C2", Assert.Single(await Candidates(Handedness.Left, DirectionTendency.Straight, HandicapRange.LowFrom0To10)).ReferenceId);
            // Any other hand is not filtered by hand; club C4, which has no head, is no candidate.
            Assert.Equal("C1", Assert.Single(await Candidates((Handedness)2, DirectionTendency.Draw, HandicapRange.LowFrom0To10)).ReferenceId);
        }

        [Fact]
        public async Task HeadWithoutTestShotGivesNoCandidate()
        {
            Assert.Contains(Reader.Value.GetClubs(), c => c.Clubhead?.Id == "H3");
            // H3 is right-handed with Draw and 20+, but it has no rows in the test shot sheet, so
            // C3 is still no candidate.
            Assert.Empty(await Candidates(Handedness.Right, DirectionTendency.Draw, HandicapRange.HighBogeyPlus20));
        }
    }
}
