using System;
using TalleNor.Common;

namespace TalleNor.Extension.Time
{
    public static class TimeExtensions
    {
        /// <summary>
        /// Converts a linux time (double) into a representitive DateTime object
        /// </summary>
        public static DateTime LinuxTimeToDateTime(this double linux_time)
        {
            return Common.Time.DateTimeFromLinuxTime(linux_time);
        }

        /// <summary>
        /// Converts a DateTime object into a Linux time double
        /// </summary>
        public static double ToLinuxTime(this DateTime dt)
        {
            return Common.Time.LinuxTimeFromDateTime(dt);
        }
    }
}
