/*
 * Checks CourseService against the in-process server: listing courses, turning a course on and
 * off, code redemption, licence retrieval and the tracking requirement. The course calls are keyed
 * by a tracking id string. FreeCourse and LicensedCourse come from the base class and must be the
 * course guids the server knows.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SytaTra.Models.Course;
using SytaTra.Services;
using Xunit;

namespace SytaTra.Tests
{
    public class CourseTests : LiveServerTests
    {
        private readonly CourseService _courses;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own tracking id and its
        /// own activation state.
        /// </summary>
        private readonly string _tracking = Guid.NewGuid().ToString();

        public CourseTests(LiveServerFixture server) : base(server)
        {
            // CourseService also receives a CryptoService that reaches the same server through a
            // SecureService.
            _courses = new CourseService(Client, new CryptoService(new SecureService(Client)));
        }

        [Fact]
        public async Task ListsCoursesAllOrOfOneLicenceType()
        {
            var all = await _courses.GetCoursesAsync(_tracking);
            var premium = await _courses.GetCoursesAsync(_tracking, "Premium");

            // The order is asserted as well: the free course is listed before the licensed one.
            Assert.Equal(new[] { FreeCourse, LicensedCourse }, all.Select(c => c.CourseGuid));
            Assert.Equal(LicensedCourse, Assert.Single(premium).CourseGuid);
        }

        [Fact]
        public async Task ActivatesAFreeCourseAndRefusesALicensedOne()
        {
            await _courses.ActivateCourseAsync(_tracking, FreeCourse);
            // IsActive is read before deactivating, so the test checks both the on and the off
            // transition.
            var active = (await _courses.GetCoursesAsync(_tracking)).Single(c => c.CourseGuid == FreeCourse).IsActive;
            await _courses.DeactivateCourseAsync(_tracking, FreeCourse);

            Assert.True(active);
            Assert.False((await _courses.GetCoursesAsync(_tracking)).Single(c => c.CourseGuid == FreeCourse).IsActive);
            // Activating the licensed course must fail with 403 and leave it inactive.
            Assert.Equal(HttpStatusCode.Forbidden, await StatusOf(() => _courses.ActivateCourseAsync(_tracking, LicensedCourse)));
            Assert.False((await _courses.GetCoursesAsync(_tracking)).Single(c => c.CourseGuid == LicensedCourse).IsActive);
        }

        [Fact]
        public async Task RefusesACourseCode()
        {
            Assert.Equal(HttpStatusCode.Forbidden, await StatusOf(() => _courses.RedeemCourseUsingCodeAsync(new RedeemCourseParam { FSTracking = _tracking, Code = "FREE-ROUND" })));
        }

        [Fact]
        public async Task DecryptsTheCourseLicencesOrGivesTheError()
        {
            var licences = await _courses.GetCourseLicenses(new CourseLicensesParams { AuthorizationToken = Token, TrackingId = _tracking, IsCurrentMachine = true, CourseGuid = FreeCourse });
            // Without a tracking id the call does not throw; the result carries the status
            // "BadRequest", the code "TrackingRequired" and null Data.
            var untracked = await _courses.GetCourseLicenses(new CourseLicensesParams { AuthorizationToken = Token });

            Assert.Equal(("OK", 0), (licences.StatusCode, licences.Data.Count));
            Assert.Equal(("BadRequest", "TrackingRequired", null), (untracked.StatusCode, untracked.ErrorCode.Code, untracked.Data));
        }

        [Fact]
        public async Task RefusesCourseRoutesWithoutTracking()
        {
            // An empty tracking id makes the listing throw with 400.
            Assert.Equal(HttpStatusCode.BadRequest, await StatusOf(() => _courses.GetCoursesAsync("")));
        }
    }
}
