using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Its SessionGuid goes into EndPlaySessionParams.SessionID.
    /// </summary>
    public class StartPlaySessionResult
    {
        public Guid SessionGuid { get; set; }
    }
}
