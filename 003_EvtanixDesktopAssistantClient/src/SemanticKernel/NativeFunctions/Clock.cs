/*
 * Reports the current local time as JSON together with the zone id, weekday name and week number.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using System.Globalization;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Get the current time and date")]
public class Clock
{
    [KernelFunction]
    [Description("Get current date/time and time zone (ISO 8601)")]
    public string Now()
    {
        // Milliseconds are dropped before serializing, so the timestamp shows whole seconds.
        return Serialize(DateTimeOffset.Now.TruncateMilliseconds());
    }

    private static string Serialize(DateTimeOffset DateTimeOffset)
    {
        string timeZoneId = TimeZoneInfo.Local.Id;
        string dayOfWeek = DateTimeOffset.DayOfWeek.ToString();
        // Weeks start on Monday, and week 1 is the first with at least four days in the year, so a
        // January 1 on a Friday counts in the previous year's last week.
        int weekOfYear = new GregorianCalendar().GetWeekOfYear(DateTimeOffset.LocalDateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        return JsonHelper.Serialize(new { DateTimeOffset, timeZoneId, dayOfWeek, weekOfYear });
    }
}
