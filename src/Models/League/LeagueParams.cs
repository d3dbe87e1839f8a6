using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// LeagueGuid is nullable so a query can leave it unset. There is no token here.
    /// </summary>
    public class LeagueParams
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public string JoinCode { get; set; }
        public string ApplicationCode { get; set; }
        public bool LoadLeagueImages { get; set; }
        public int ResultSize { get; set; }
        public Guid? LeagueGuid { get; set; }
    }
}
