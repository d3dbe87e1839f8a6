using System;

namespace SytaTra.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// A null or blank value gives default(T); any other text must name a member of T, in any case.
        /// </summary>
        public static T ParseValueToEnum<T>(object value)
        {
            var text = value?.ToString();
            if (string.IsNullOrWhiteSpace(text))
            {
                return default;
            }

            return (T)Enum.Parse(typeof(T), text.Trim(), true);
        }
    }
}
