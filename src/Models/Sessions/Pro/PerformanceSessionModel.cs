using System;
using System.Collections.Generic;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    /// Each Guid in ShotGuids matches a PerformanceShotModel.ShotGuid.
    /// </summary>
    public class PerformanceSessionModel
    {
        public Guid SessionGuid { get; set; }
        public Guid AppGuid { get; set; }
        public List<Guid> ShotGuids { get; set; }
    }
}
