using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace SytaTra.Helpers
{
    /// <summary>
    /// Builds a URL-encoded query string; parameters whose value is null are left out.
    /// </summary>
    public class QueryParamBuilder
    {
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

        public static QueryParamBuilder Create()
        {
            return new QueryParamBuilder();
        }

        public QueryParamBuilder Add(string name, object value)
        {
            // Only null is skipped; an empty string is still sent as "name=".
            if (value != null)
            {
                // ToString() is culture-sensitive for numbers and dates.
                _parameters.Add(new KeyValuePair<string, string>(name, value.ToString()));
            }

            return this;
        }

        public string Build()
        {
            // Encodes keys and values separately with no leading '?', so Add("a b", 1) gives
            // "a+b=1". An empty builder gives "".
            return string.Join("&", _parameters.Select(p => $"{HttpUtility.UrlEncode(p.Key)}={HttpUtility.UrlEncode(p.Value)}"));
        }
    }
}
