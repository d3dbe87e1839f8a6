using System;

namespace SytaTra.Models.Course
{
    /// <summary>
    /// LicenseType is a string here, as in CourseLicensesParams, not an enum.
    /// </summary>
    public class CourseResult
    {
        public Guid CourseGuid { get; set; }
        public string Name { get; set; }
        public string LicenseType { get; set; }
        public bool IsActive { get; set; }
    }
}
