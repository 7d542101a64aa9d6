/*
 * Date helpers for the case where the local zone shows no hour shift against UTC. In that case
 * they apply a fixed offset of one hour, or two hours in daylight time, instead of the zone's own
 * conversion.
 */
using Plugin.DeviceInfo;
using System;

namespace RegistroSesion.Helpers
{
    public static class DateTimeExtension
    {
        public static DateTime NowV2()
        {
            DateTime now = DateTime.Now;
            DateTime utcNow = now.ToUniversalTime();
            // Example: under a zero offset, 10:00 local matches 10:00 UTC, so 11:00 is returned.
            if (now.Hour == utcNow.Hour)
            {
                if (TimeZoneInfo.Local.IsDaylightSavingTime(now))
                {
                    return now.AddHours(2);
                }
                return now.AddHours(1);
            }
            return now;
        }

        public static DateTime ToUniversalTimeV2(this DateTime dateTime)
        {
            // True for a value of UTC kind or under a zero local offset; then 12:00 becomes 11:00.
            if (dateTime.ToUniversalTime() == dateTime)
            {
                if (TimeZoneInfo.Local.IsDaylightSavingTime(dateTime))
                {
                    return dateTime.AddHours(-2);
                }
                return dateTime.AddHours(-1);
            }
            return dateTime.ToUniversalTime();
        }

        public static DateTime ToLocalTimeV2(this DateTime dateTime)
        {
            // True for a value of local kind or under a zero offset; then 12:00 becomes 13:00.
            if (dateTime.ToLocalTime() == dateTime)
            {
                if (TimeZoneInfo.Local.IsDaylightSavingTime(dateTime))
                {
                    return dateTime.AddHours(2);
                }
                return dateTime.AddHours(1);
            }
            return dateTime.ToLocalTime();
        }


    }

}
