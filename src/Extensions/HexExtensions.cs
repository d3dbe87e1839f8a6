using System;

namespace SytaTra.Extensions
{
    public static class HexExtensions
    {
        /// <summary>
        /// Throws FormatException on odd length or non-hex characters.
        /// </summary>
        public static byte[] HexToByteArray(this string hex)
        {
            return Convert.FromHexString(hex);
        }

        /// <summary>
        /// Output is lowercase, two characters per byte.
        /// </summary>
        public static string AsHexString(this byte[] bytes)
        {
            return Convert.ToHexStringLower(bytes);
        }
    }
}
