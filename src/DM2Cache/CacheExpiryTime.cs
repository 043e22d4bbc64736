/*
 * Holds cache lifetimes as int seconds, for example TwoMinutes is 2 * 60 = 120, up to SixtyMinutes
 * = 3600.
 */
namespace DM2WebLib.DM2Cache
{
    public struct CacheExpiryTime
    {
        public const int TwoMinutes = 2 * 60;
        public const int TenMinutes = 10 * 60;
        public const int FifteenMinutes = 15 * 60;
        public const int TwentyMinutes = 20 * 60;
        public const int ThirtyMinutes = 30 * 60;
        public const int SixtyMinutes = 60 * 60;

    }

}
