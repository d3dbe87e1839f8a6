using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Program passes its SessionGuid to ShotPlayParams and EndSessionParams.
    /// </summary>
    public class StartSessionResult
    {
        public Guid SessionGuid { get; set; }
    }
}
