/*
 * Keeps named Semantic Kernel plugins behind a read-only dictionary view, with optional fallback
 * descriptions. Register and Unregister are the only ways to change the contents. They return
 * false instead of throwing when a name is already present or is absent. Descriptions builds a new
 * dictionary on each read from the current plugins.
 */
using Microsoft.SemanticKernel;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Services;

public class ToolRegistry : IReadOnlyDictionary<string, KernelPlugin>
{
    private readonly Dictionary<string, KernelPlugin> _registeredTools = new();
    /// <summary>
    /// Holds entries only for tools registered with a non-null default. They are removed together
    /// with the tool.
    /// </summary>
    private readonly Dictionary<string, string> _defaultToolDescriptions = new();
    static NLog.Logger AnotarLogger { get; } = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.ToolRegistry");

    /// <summary>
    /// The plugin's own description wins, and the registered default is used only when it is blank.
    /// For example, an empty plugin description with the default "Searches files" yields "Searches
    /// files". A tool with neither description is left out of the result.
    /// </summary>
    public IDictionary<string, string> Descriptions 
        => _registeredTools.Select(kvp =>
            {
                var description = kvp.Value.Description;
                if (string.IsNullOrWhiteSpace(description) && _defaultToolDescriptions.ContainsKey(kvp.Key))
                    description = _defaultToolDescriptions[kvp.Key];

                return new KeyValuePair<string, string>(kvp.Key, description);
            })
            .Where(kvp => !string.IsNullOrWhiteSpace(kvp.Value))
            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

    public bool Register(string Name, KernelPlugin Plugin, string DefaultDescription = null!)
    {
        // A duplicate name leaves the existing plugin and its default untouched.
        if (_registeredTools.Keys.Contains(Name)) return false;

        AnotarLogger.Info($"registering tool '{Name}'" + "");

        _registeredTools.Add(Name, Plugin);
        // A null default stores nothing, so a blank plugin description then has no fallback.
        if (DefaultDescription != null)
            _defaultToolDescriptions.Add(Name, DefaultDescription);
        return true;
    }

    public bool Unregister(string Name)
    {
        if (!_registeredTools.Keys.Contains(Name)) return false;

        AnotarLogger.Info($"unregistering tool '{Name}'" + "");

        // Removing the default is harmless when none was stored; Dictionary.Remove just returns
        // false.
        _registeredTools.Remove(Name);
        _defaultToolDescriptions.Remove(Name);
        return true;
    }

    public IEnumerable<string> Keys => _registeredTools.Keys;

    public IEnumerable<KernelPlugin> Values => _registeredTools.Values;

    public int Count => _registeredTools.Count;

    /// <summary>
    /// Throws KeyNotFoundException for an unknown name; TryGetValue avoids the exception.
    /// </summary>
    public KernelPlugin this[string key] => _registeredTools[key];

    /// <summary>
    /// Gives the same result as ContainsKey.
    /// </summary>
    public bool IsRegistered(string Name)
    {
        return _registeredTools.Keys.Contains(Name);
    }

    public bool ContainsKey(string key)
    {
        return _registeredTools.ContainsKey(key);
    }

    public bool TryGetValue(string key, out KernelPlugin value)
    {
        return _registeredTools.TryGetValue(key, out value);
    }

    public IEnumerator<KeyValuePair<string, KernelPlugin>> GetEnumerator()
    {
        return _registeredTools.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _registeredTools.GetEnumerator();
    }
}
