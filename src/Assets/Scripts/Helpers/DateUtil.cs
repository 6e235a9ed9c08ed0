/*
 * Converts Unix seconds to and from DateTime, finds the UTC start of the next day, week and month,
 * and formats durations as text. The week helpers rely on GetDayOfWeek's Monday-first numbering.
 */
using System;

// Dates from the server are Unix timestamps in seconds.
public static class DateUtil
{
    public static long GetCurrentUnixTimestamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static long AddMinutesToUnixTimestamp(long unixTimestamp, int minutes)
    {
        // The 60L makes the multiplication long, so large minute counts don't overflow int.
        return unixTimestamp + minutes * 60L;
    }

    public static long ConvertDateTimeToUnixTimestamp(DateTime dateTime)
    {
        return new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeSeconds();
    }

    // Local time: the screens compare it with DateTime.Now.
    public static DateTime UnixTimeStampToDateTime(long unixTimestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(unixTimestamp).LocalDateTime;
    }

    public static DateTime UnixTimeStampToDateTimeUtc(long unixTimestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(unixTimestamp).UtcDateTime;
    }

    public static DateTime GetStartOfDayUTCWithDayOffSet(int dayOffset)
    {
        return DateTime.UtcNow.Date.AddDays(dayOffset);
    }

    public static DateTime GetStartOfNextDayUtc()
    {
        return GetStartOfDayUTCWithDayOffSet(1);
    }

    // Weeks start on Monday.
    public static DateTime GetStartOfNextWeekUtc()
    {
        // Wednesday (3) gives 8 - 3 = 5 days ahead, which is next Monday; Monday gives 7, never
        // today.
        return GetStartOfDayUTCWithDayOffSet(8 - GetDayOfWeek(DateTime.UtcNow));
    }

    public static DateTime GetStartOfNextMonthUtc()
    {
        DateTime today = DateTime.UtcNow.Date;
        // AddMonths(1) on the 1st rolls December into January of the next year.
        return new DateTime(today.Year, today.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1);
    }

    // 1 = Monday ... 7 = Sunday.
    public static int GetDayOfWeek(DateTime dateTime)
    {
        return dateTime.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)dateTime.DayOfWeek;
    }

    // Monday-to-Sunday weeks of the month, the week holding the 1st being week 1.
    public static int GetFullWeekOfMonth(DateTime dateTime)
    {
        int firstDayOfWeek = GetDayOfWeek(new DateTime(dateTime.Year, dateTime.Month, 1));
        // If the 1st is a Wednesday (3), Monday the 6th gives (6 + 3 - 2) / 7 + 1 = 2.
        return (dateTime.Day + firstDayOfWeek - 2) / 7 + 1;
    }

    public static string GetDuration(TimeSpan duration)
    {
        // Smaller units are dropped: 1 day 2 h 30 m 15 s shows "1d 2h 30m".
        if (duration.Days > 0)
        {
            return string.Format("{0}d {1}h {2}m", duration.Days, duration.Hours, duration.Minutes);
        }
        if (duration.Hours > 0)
        {
            return string.Format("{0}h {1}m", duration.Hours, duration.Minutes);
        }
        return string.Format("{0}m {1}s", duration.Minutes, duration.Seconds);
    }

    public static string GetDurationShort(TimeSpan duration)
    {
        // TotalHours runs past 24, so 26.5 hours shows "26:30:00".
        return string.Format("{0:00}:{1:00}:{2:00}", (int)duration.TotalHours, duration.Minutes, duration.Seconds);
    }
}
