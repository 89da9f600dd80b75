using System;

namespace TalleNor.Common
{
    /// <summary>
    /// Conversions between DateTime and linux time: the seconds, fractions kept, since
    /// 1970-01-01 00:00:00 UTC.
    /// </summary>
    public static class Time
    {
        private static readonly DateTime _dtEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Returns the UTC DateTime of a linux time.
        /// </summary>
        public static DateTime DateTimeFromLinuxTime(double linux_time)
        {
            return _dtEpoch.AddTicks((long)Math.Round(linux_time * TimeSpan.TicksPerSecond));
        }

        /// <summary>
        /// The DateTime is taken to UTC first, so a local time gives the same linux time as its UTC
        /// equivalent.
        /// </summary>
        public static double LinuxTimeFromDateTime(DateTime dt)
        {
            return (double)(dt.ToUniversalTime().Ticks - _dtEpoch.Ticks) / TimeSpan.TicksPerSecond;
        }
    }
}
