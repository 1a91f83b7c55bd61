/*
 * Records a function name fixed at construction, its arguments as strings by name, and an untyped
 * result.
 */
namespace Evtanix.DesktopAssistant.Core.Json.DiagnosticData;

public class FunctionCall(string FunctionName)
{
    public string FunctionName { get; } = FunctionName;

    public IDictionary<string, string> Arguments { get; set; } = new Dictionary<string, string>();

    public object? Result { get; set; }
}
