/*
 * Holds an optional model name, token usage and untyped prompt settings.
 */
using Newtonsoft.Json;

namespace Evtanix.DesktopAssistant.Core.Json.DiagnosticData;

public class KernelContentDiagnosticData
{
    public string? Model { get; set; }

    public Usage? Usage { get; set; }

    public object? PromptSettings { get; set; }
}
