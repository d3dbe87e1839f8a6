using System;

namespace SytaTra.Models.Competition
{
    /// <summary>
    /// Its SessionGuid goes into EndCompeteSessionParams.SessionID.
    /// </summary>
    public class StartSessionCompeteResult
    {
        public Guid SessionGuid { get; set; }
    }
}
