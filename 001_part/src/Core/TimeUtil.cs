using System;
using System.Text;

/// <summary>
/// Times: server timestamps are Unix seconds (UTC); "local" times are shifted by the game's time
/// zone (UTC+8) so that whole days and week days fall at local midnight.
/// </summary>
public static class TimeUtil
{
    public const long ZoneOffsetSecs = 8 * 3600;

    /// <summary>Seconds the server's clock is ahead of this machine's, from the login answer.</summary>
    public static long ServerOffsetSecs;

    /// <summary>This machine's time in milliseconds since the Unix epoch.</summary>
    public static long GetTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public static long GetServerStandardTimeStamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ServerOffsetSecs;
    }

    /// <summary>The server's time in the game's time zone, in seconds.</summary>
    public static long GetServerTime()
    {
        return GetLocalTime(GetServerStandardTimeStamp());
    }

    public static long GetLocalTime(long timeStamp)
    {
        return timeStamp + ZoneOffsetSecs;
    }

    /// <summary>Week day of a local time: 1 Monday .. 7 Sunday.</summary>
    public static int GetWeekDays(long localTime)
    {
        int day = (int)DateTimeOffset.FromUnixTimeSeconds(localTime).DayOfWeek;
        return day == 0 ? 7 : day;
    }

    /// <summary>
    /// Formats a span by a pattern of h, m and s separated by any text, e.g. "h:m:s"; with
    /// <paramref name="padding"/> each part has two digits.
    /// </summary>
    public static string FormatSpan(TimeSpan span, string format, bool padding)
    {
        var sb = new StringBuilder();
        foreach (char c in format)
        {
            long value;
            if (c == 'h') value = (long)span.TotalHours;
            else if (c == 'm') value = format.IndexOf('h') >= 0 ? span.Minutes : (long)span.TotalMinutes;
            else if (c == 's') value = format.IndexOf('m') >= 0 ? span.Seconds : (long)span.TotalSeconds;
            else { sb.Append(c); continue; }
            sb.Append(padding ? value.ToString("00") : value.ToString());
        }
        return sb.ToString();
    }

    public static string FormatSpanInSecs(long secs, string format)
    {
        return FormatSpan(TimeSpan.FromSeconds(Math.Max(0, secs)), format, true);
    }

    /// <summary>Seconds as a countdown: "d day(s) hh:mm:ss" when at least a day is left and <paramref name="showDays"/>, else "hh:mm:ss".</summary>
    public static string CovertSecondsToCountdownStr(long secs, bool showDays)
    {
        if (secs < 0) secs = 0;
        var span = TimeSpan.FromSeconds(secs);
        if (showDays && span.Days > 0)
            return string.Format(StrDict.GetStr("countdown_days"), span.Days) + FormatSpan(new TimeSpan(span.Hours, span.Minutes, span.Seconds), "h:m:s", true);
        return FormatSpan(span, "h:m:s", true);
    }
}
