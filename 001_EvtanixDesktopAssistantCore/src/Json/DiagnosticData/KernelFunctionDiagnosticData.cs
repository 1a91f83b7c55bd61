/*
 * Same three optional fields as KernelContentDiagnosticData: model name, usage and prompt
 * settings.
 */
using Newtonsoft.Json;

namespace Evtanix.DesktopAssistant.Core.Json.DiagnosticData;

public class KernelFunctionDiagnosticData
{
    public string? Model { get; set; }

    public Usage? Usage { get; set; }

    public object? PromptSettings { get; set; }
}
