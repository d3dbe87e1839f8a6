/*
 * Answers club recommendation and optimal shot queries from the local club database reader, with
 * no network access. Every method computes its result synchronously and wraps it in a completed
 * ValueTask. Candidate clubs are filtered step by step on the lazy query, by class, handedness,
 * direction tendency, handicap range and the presence of test shots, before being mapped to
 * models. Launch and spin averages are grouped from test shots, and optimal shots come from the
 * nearest row of the optimal data table.
 */
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Extensions;
using ClubRecommendationAlgorithm.Models;
using ClubRecommendationAlgorithm.Services.Interfaces;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SytaTra.Services
{
    internal sealed class LocalClubRecommendationDataService : IClubRecommendationDataService, IOptimalShotDataService
    {
        private readonly ILocalClubDbReaderService _localClubDbReaderService;

        public LocalClubRecommendationDataService(ILocalClubDbReaderService localClubDbReaderService)
        {
            this._localClubDbReaderService = localClubDbReaderService;
        }

        public ValueTask<IReadOnlyDictionary<string, AvgLaunchAngleSpinRate>> GetAvgLaunchAnglesAndSpinRatesAsync(IEnumerable<string> clubReferenceIds)
        {
            // Matching uses default, case-sensitive string equality, and ids with no club head are
            // simply absent from the result. The query is lazy, so it is enumerated again for each
            // test shot.
            var clubHeadIds = this._localClubDbReaderService.GetClubheads().Where(x => clubReferenceIds.Contains(x.Id)).Select(x => x.Id);

            // The values are averaged per club head, for example two shots at 10 and 14 degrees
            // with 3000 and 2600 rpm give 12 degrees and 2800 rpm.
            return new ValueTask<IReadOnlyDictionary<string, AvgLaunchAngleSpinRate>>(this._localClubDbReaderService.GetTestShots()
                .Where(x => clubHeadIds.Contains(x.ClubHeadId)).GroupBy(x => x.ClubHeadId).Select(x => new
                {
                    Key = x.Key,
                    Value = new AvgLaunchAngleSpinRate(x.Average(y => y.LaunchAngle_deg), x.Average(y => y.TotalSpin_rpm))
                }).ToDictionary(x => x.Key, x => x.Value));
        }

        public ValueTask<IEnumerable<ClubModel>> GetClubCandidatesAsync(GamerInput gamerInput, IEnumerable<DirectionTendency> desiredDirectionTendencies, IEnumerable<HandicapRange> acceptableHandicapRanges)
        {
            var clubs = this._localClubDbReaderService.GetClubs().Where(x => x.ClubClass == ClubClass.Recommendable);

            // Any handedness other than Right or Left leaves the clubs unfiltered by hand.
            switch (gamerInput.Handedness)
            {
                case Handedness.Right:
                    clubs = clubs.Where(x => x.Clubhead?.IsAvailableRightHanded == true);
                    break;
                case Handedness.Left:
                    clubs = clubs.Where(x => x.Clubhead?.IsAvailableLeftHanded == true);
                    break;
            }

            // If either list is empty, no club can match, so the result is empty. A club without a
            // head matches no tendency.
            clubs = clubs.Where(x => x.Clubhead?.DirectionTendencyList.Any(y => desiredDirectionTendencies.Contains(y)) == true);
            // Clubhead is never null here, because the previous filter only keeps clubs whose head
            // matched a tendency.
            clubs = clubs.Where(x => x.Clubhead.TargetHandicapRangeList.Any(y => acceptableHandicapRanges.Contains(y)));
            // Drops clubs with no recorded test shots. GetTestShots is called again for each club
            // as the query is enumerated.
            clubs = clubs.Where(x => this._localClubDbReaderService.GetTestShots().Any(y => y.ClubHeadId == x.Clubhead?.Id));

            var clubModels = new List<ClubModel>();

            // Enumerating here runs every filter above once, and the list returned to the caller
            // is fixed.
            foreach (var club in clubs)
            {
                var clubModel = new ClubModel { ReferenceId = club.Id };

                if (club.Clubhead != null)
                {
                    clubModel.ClubHead = new ClubHeadModel
                    {
                        Brand = club.Clubhead.Brand,
                        Model = club.Clubhead.Model,
                        ReferenceId = club.Clubhead.Id,
                        StatedLoft = club.Clubhead.StatedLoft
                    };
                }

                if (club.Shaft != null)
                {
                    clubModel.ClubShaft = new ClubShaftModel
                    {
                        Flex = club.Shaft.Flex,
                        ReferenceId = club.Shaft.Id
                    };
                }

                clubModels.Add(clubModel);
            }
            return new ValueTask<IEnumerable<ClubModel>>(clubModels);
        }

        public ValueTask<string> GetClubHeadReferenceIdAsync(string clubReferenceId)
        {
            // Club ids are compared ignoring case, and the result is null when no club matches or
            // when the first match has no head.
            return new ValueTask<string>(this._localClubDbReaderService.GetClubs().Where(x => string.Equals(x.Id, clubReferenceId, StringComparison.OrdinalIgnoreCase)).Select(x => x.Clubhead?.Id).FirstOrDefault());
        }

        public ValueTask<OptimalShot> GetOptimalShotAsync(double headSpeedMps, double angleOfAttackDeg)
        {
            // The row with the nearest angle of attack is taken, then the nearest head speed: head
            // speed is converted to mph, for example 40 m/s is about 89.5 mph.
            var optimalData = this._localClubDbReaderService.GetOptimalData().OrderBy(x => Math.Abs(x.AngleOfAttack.GetValueOrDefault() - angleOfAttackDeg)).ThenBy(x => Math.Abs(x.HeadSpeed.GetValueOrDefault() - headSpeedMps.MetersPerSecondToMilesPerHour())).FirstOrDefault();
            // A missing AngleOfAttack, HeadSpeed, LaunchAngle or Spin value counts as 0.
            return new ValueTask<OptimalShot>(new OptimalShot { LaunchAngleDeg = optimalData.LaunchAngle.GetValueOrDefault(), SpinRpm = optimalData.Spin.GetValueOrDefault() });
        }
    }
}
