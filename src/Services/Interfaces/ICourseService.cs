/*
 * Declares the course calls, all asynchronous: listing courses for an fsTracking value (optionally
 * narrowed by a licence type string), switching one course on or off by its Guid, redeeming by
 * code, and reading course licences wrapped in a GenericResponseModel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SytaTra.Models;
using SytaTra.Models.Course;

namespace SytaTra.Services.Interfaces
{
    public interface ICourseService
    {
        Task<GenericResponseModel<List<CourseLicensesResponse>>> GetCourseLicenses(CourseLicensesParams courseLicensesParams);
        Task<List<CourseResult>> GetCoursesAsync(string fsTracking);
        Task<List<CourseResult>> GetCoursesAsync(string fsTracking, string licenseType);
        Task ActivateCourseAsync(string fsTracking, Guid courseGuid);
        Task DeactivateCourseAsync(string fsTracking, Guid courseGuid);
        Task RedeemCourseUsingCodeAsync(RedeemCourseParam courseActivationParam);
    }
}
