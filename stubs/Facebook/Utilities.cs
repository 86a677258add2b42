// Stand-in for Facebook.Unity.Utilities (Facebook SDK for Unity): only TotalSeconds, made public here.
using System;

namespace Facebook.Unity
{
    public static class Utilities
    {
        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public static long TotalSeconds(this DateTime dateTime) => new DateTimeOffset(dateTime).ToUnixTimeSeconds();
    }
}
