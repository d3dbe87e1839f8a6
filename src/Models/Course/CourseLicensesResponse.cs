using System;

namespace SytaTra.Models.Course
{
    /// <summary>
    /// Pairs a license Guid with its course Guid.
    /// </summary>
    public class CourseLicensesResponse
    {
        public Guid CourseLicenseGuid { get; set; }
        public Guid CourseGuid { get; set; }
    }
}
