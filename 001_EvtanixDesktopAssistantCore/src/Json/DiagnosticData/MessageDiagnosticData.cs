/*
 * Collects optional diagnostics for one message: model, usage and settings, plus the document and
 * chat memory searches, an untyped context and the function calls made. Every field may be null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtanix.DesktopAssistant.Core.Json.DiagnosticData;

public class MessageDiagnosticData
{
    public string? Model { get; set; }

    public Usage? Usage { get; set; }

    public object? PromptSettings { get; set; }

    public DocumentMemories? DocumentMemories { get; set; }

    public ChatMemories? ChatMemories { get; set; }

    public object? Context { get; set; }

    public ICollection<FunctionCall>? FunctionCalls { get; set; }
}
