using System;
using System.Collections.Generic;

namespace SytaTra.Models.League
{
    /// <summary>
    /// UserIds are ints, matching the int user ids used elsewhere.
    /// </summary>
    public class FullSeason
    {
        public Guid SeasonGuid { get; set; }
        public Guid LeagueGuid { get; set; }
        public List<int> UserIds { get; set; }
    }
}
