using System;
using System.Collections.Generic;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Holds session Guids only, with no details for each session.
    /// </summary>
    public class GetUserSessionsResult
    {
        public List<Guid> SessionGuids { get; set; }
    }
}
