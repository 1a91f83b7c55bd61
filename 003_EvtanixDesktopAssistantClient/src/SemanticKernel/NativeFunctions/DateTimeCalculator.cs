/*
 * Gives the model date and time arithmetic: zone conversion, durations, adding offsets, weekday,
 * week number and leap years. Inputs are strings parsed with DateTime.Parse, an empty string means
 * now, and results are either yyyy-MM-ddTHH:mm:ss text without an offset, JSON from JsonHelper, or
 * a plain value. Conversion and durations work through UTC, while adding and week lookups stay in
 * local wall-clock time.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Core.Helpers;
using System.Globalization;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Do date, calendar and time zone calculations")]
public class DateTimeCalculator
{
    [KernelFunction]
    [Description("Convert date/time between time zones")]
    public string ConvertTimeZone(
        [Description("Date/time to convert (ISO 8601, e.g. 2025-03-15T13:29:43). Leave empty for current date/time")]
        string dateTime = "",
        [Description("Source time zone (e.g. 'Eastern Standard Time'). Leave empty for local time zone")]
        string sourceTimeZone = "",
        [Description("Target time zone (e.g. 'Central European Standard Time'). Leave empty for local time zone")]
        string targetTimeZone = "")
    {
        // An unknown zone id makes FindSystemTimeZoneById throw before any parsing.
        TimeZoneInfo sourceTz = string.IsNullOrWhiteSpace(sourceTimeZone) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(sourceTimeZone);
        TimeZoneInfo targetTz = string.IsNullOrWhiteSpace(targetTimeZone) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(targetTimeZone);

        DateTime dt;
        if (string.IsNullOrWhiteSpace(dateTime))
        {
            // The current instant is taken in UTC, so the source zone plays no part when no time
            // is given.
            dt = DateTime.UtcNow;
        }
        else
        {
            // A time with an offset or a UTC marker is taken in UTC; others are in the source zone.
            dt = DateTime.Parse(dateTime, null, DateTimeStyles.AdjustToUniversal);
        }

        // Only times without an offset reach this step, and they are read as wall-clock time in
        // the source zone: 13:00 in a zone at UTC-5 becomes 18:00 UTC.
        if (dt.Kind != DateTimeKind.Utc)
        {
            dt = TimeZoneInfo.ConvertTimeToUtc(dt, sourceTz);
        }

        // The offset is not written out, so the caller must know the result is in the target zone.
        return TimeZoneInfo.ConvertTimeFromUtc(dt, targetTz).ToString("yyyy-MM-ddTHH:mm:ss");
    }

    [KernelFunction]
    [Description("Calculate the duration between two dates/times")]
    public string GetDuration(
        [Description("Start date/time (ISO 8601, e.g. 2021-12-31T23:59:59). Leave empty for current date/time")]
        string startDateTime = "",
        [Description("End date/time (ISO 8601, e.g. 2026-04-01T11:14:45). Leave empty for current date/time")]
        string endDateTime = "")
    {
        DateTime startDt;
        if (string.IsNullOrWhiteSpace(startDateTime))
        {
            startDt = DateTime.UtcNow;
        }
        else
        {
            // Without styles, a string with an offset or Z is converted to local time with Kind
            // Local, and one without is Unspecified; the next step treats both as local.
            startDt = DateTime.Parse(startDateTime);
        }

        if (startDt.Kind != DateTimeKind.Utc)
        {
            startDt = TimeZoneInfo.ConvertTimeToUtc(startDt, TimeZoneInfo.Local);
        }

        DateTime endDt;
        if (string.IsNullOrWhiteSpace(endDateTime))
        {
            endDt = DateTime.UtcNow;
        }
        else
        {
            endDt = DateTime.Parse(endDateTime);
        }

        if (endDt.Kind != DateTimeKind.Utc)
        {
            endDt = TimeZoneInfo.ConvertTimeToUtc(endDt, TimeZoneInfo.Local);
        }

        // End minus start, so an end before the start gives negative totals.
        var result = new CalculateDurationResult(endDt - startDt);
        return JsonHelper.Serialize(result);
    }

    [KernelFunction]
    [Description("Add or subtract years, months, days, hours, minutes, and seconds from a date/time")]
    public string AddOrSubtract(
        [Description("Date/time (ISO 8601, e.g. 2031-11-21T22:50:39). Leave empty for current date/time")]
        string dateTime = "",
        [Description("Years to add or subtract")]
        int years = 0,
        [Description("Months to add or subtract")]
        int months = 0,
        [Description("Days to add or subtract")]
        int days = 0,
        [Description("Hours to add or subtract")]
        int hours = 0,
        [Description("Minutes to add or subtract")]
        int minutes = 0,
        [Description("Seconds to add or subtract")]
        int seconds = 0)
    {
        // An offset in the input is converted to local time and then left out of the output.
        DateTime dt = string.IsNullOrWhiteSpace(dateTime) ? DateTime.Now : DateTime.Parse(dateTime);

        // Units are added largest first, and each month step clamps to the month's length: the
        // 31st plus one month lands on the last day of a 30-day month, and days are then counted
        // from there.
        dt = dt.AddYears(years);
        dt = dt.AddMonths(months);
        dt = dt.AddDays(days);
        dt = dt.AddHours(hours);
        dt = dt.AddMinutes(minutes);
        dt = dt.AddSeconds(seconds);

        string dateString = dt.ToString("yyyy-MM-ddTHH:mm:ss");
        string dayOfWeek = dt.DayOfWeek.ToString();
        int weekOfYear = new GregorianCalendar().GetWeekOfYear(dt, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        return JsonHelper.Serialize(new { DateTime = dateString, dayOfWeek, weekOfYear });
    }

    [KernelFunction]
    [Description("Get day of week for a date")]
    public string GetDayOfWeek(
        [Description("Date (ISO 8601, e.g. 2020-08-01). Leave empty for current date")]
        string date = "")
    {
        DateTime dt = string.IsNullOrWhiteSpace(date) ? DateTime.Now : DateTime.Parse(date);
        // Returns the English enum name such as "Monday", whatever the culture.
        return dt.DayOfWeek.ToString();
    }

    [KernelFunction]
    [Description("Get week of year for a date")]
    public int GetWeekOfYear(
        [Description("Date (ISO 8601, e.g. 2001-07-18). Leave empty for current date")]
        string date = "")
    {
        DateTime dt = string.IsNullOrWhiteSpace(date) ? DateTime.Now : DateTime.Parse(date);
        // Weeks start on Monday and week 1 needs four days in the new year, so early January dates
        // can return 52 or 53.
        return new GregorianCalendar().GetWeekOfYear(dt, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
    }

    [KernelFunction]
    [Description("Check if a year is a leap year")]
    public bool IsLeapYear(
        [Description("Year to check. Leave empty for current year")]
        string year = "")
    {
        // A non-numeric year makes int.Parse throw, and DateTime.IsLeapYear throws for years
        // outside 1 to 9999.
        int y = string.IsNullOrWhiteSpace(year) ? DateTime.Now.Year : int.Parse(year);
        return DateTime.IsLeapYear(y);
    }
}

/// <summary>
/// Holds one duration in several units; weeks, months and years use fixed lengths of 7, 30 and 365
/// days.
/// </summary>
class CalculateDurationResult
{
    public CalculateDurationResult(TimeSpan TimeSpan)
    {
        DaysHoursMinutesSeconds = TimeSpan;
        TotalSeconds = TimeSpan.TotalSeconds;
        TotalMinutes = TimeSpan.TotalMinutes;
        TotalHours = TimeSpan.TotalHours;
        TotalDays = TimeSpan.TotalDays;
        TotalWeeks = TimeSpan.TotalDays / 7;
        // 45 days gives about 6.43 weeks, 1.5 months and 0.123 years, with no calendar awareness.
        TotalMonths = TimeSpan.TotalDays / 30;
        TotalYears = TimeSpan.TotalDays / 365;
    }

    public TimeSpan DaysHoursMinutesSeconds { get; set; }
    public double TotalSeconds { get; set; }
    public double TotalMinutes { get; set; }
    public double TotalHours { get; set; }
    public double TotalDays { get; set; }
    public double TotalWeeks { get; set; }
    public double TotalMonths { get; set; }
    public double TotalYears { get; set; }
}
