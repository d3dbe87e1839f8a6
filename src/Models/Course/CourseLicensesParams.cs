using System;

namespace SytaTra.Models.Course
{
    /// <summary>
    /// Most filters are nullable so they can stay unset; the two string filters may also be null.
    /// </summary>
    public class CourseLicensesParams
    {
        public Guid AuthorizationToken { get; set; }
        public string TrackingId { get; set; }
        public bool? IsCurrentMachine { get; set; }
        public Guid? CourseLicenseGuid { get; set; }
        public Guid? CourseGuid { get; set; }
        public int? LicenseStatus { get; set; }
        public string LicenseType { get; set; }
    }
}
