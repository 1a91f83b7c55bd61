/*
 * Token counts and duration are nullable, so they can be left unknown. Credits is a string that
 * defaults to "0".
 */
namespace Evtanix.DesktopAssistant.Core.Json.DiagnosticData;

public class Usage
{
    public int? CompletionTokens { get; set; }

    public int? PromptTokens { get; set; }

    public int? TotalTokens { get; set; }

    public TimeSpan? Duration { get; set; }

    public string Credits { get; set; } = "0";
}
