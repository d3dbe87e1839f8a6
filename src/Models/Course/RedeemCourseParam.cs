namespace SytaTra.Models.Course
{
    /// <summary>
    /// Carries FSTracking in place of a token, like ICourseService's other methods.
    /// </summary>
    public class RedeemCourseParam
    {
        public string FSTracking { get; set; }
        public string Code { get; set; }
    }
}
