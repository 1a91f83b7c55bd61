/*
 * Turns plugin files into kernel plugins kept in a tool registry. The constructor gives a
 * PluginCollectionWatcher four callbacks: a filter for .url and .json files, a name mapper, and
 * register and unregister handlers. Registration dispatches on extension. A .url file supplies a
 * URL from its 'URL=' line, while a .json file is passed by path. Either way, the kernel builds a
 * plugin that is registered under the file name without its extension. Unregistration derives the
 * same name, so it targets the entry that registration created. Disposing the provider disposes
 * the watcher.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Plugins.OpenApi;
using Newtonsoft.Json;
using NLog;
namespace Evtanix.DesktopAssistant.Client.Services
{
    public class OpenAiToolProvider : IDisposable
    {
        private readonly Kernel _semanticKernel;
        private readonly ToolRegistry _toolRegistry;
        private readonly PluginCollectionWatcher _pluginCollectionWatcher;
        /// <summary>
        /// Matched exactly against Path.GetExtension, so 'tool.JSON' gives '.JSON' and FilterFile
        /// does not admit it, whereas ProcessFileAsync lowercases before comparing.
        /// </summary>
        public static readonly string[] SupportedExtensions = [ ".url", ".json" ];
        private bool disposedValue;
        private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.OpenAiToolProvider");
        public OpenAiToolProvider(Kernel SemanticKernel, ToolRegistry ToolRegistry, IInfoDisplay InfoDisplay)
        {
            var beginMessage = $"initializing OpenAI tool provider";
            AnotarLogger.Info($"{beginMessage}");
            _semanticKernel = SemanticKernel;
            _toolRegistry = ToolRegistry;
            // The same ManifestPathToToolName mapping goes to the watcher and is used by
            // UnregisterFile and both process methods, so a given file path always maps to the
            // same tool name.
            _pluginCollectionWatcher = new PluginCollectionWatcher(
                AppUtils.GetOpenAiPluginsPath(true),
                false,
                "OpenAI plugins",
                ManifestPathToToolName,
                FilterFile,
                RegisterFile,
                UnregisterFile,
                InfoDisplay);
        }
        /// <summary>
        /// Determines if a file should be handled by this Tool Provider
        /// </summary>
        private bool FilterFile(string FilePath)
        {
            return SupportedExtensions.Contains(Path.GetExtension(FilePath));
        }
        /// <summary>
        /// Registers the tool manifest found in the given file.
        /// </summary>
        private Task<bool> RegisterFile(string FilePath)
        {
            return ProcessFileAsync(FilePath);
        }
        private bool UnregisterFile(string FilePath)
        {
            // Returns whatever the registry reports for the derived name; for example,
            // 'plugins\weather.url' unregisters 'weather'.
            return _toolRegistry.Unregister(ManifestPathToToolName(FilePath));
        }
        /// <summary>
        /// Converts the given file path into the corresponding plugin name.
        /// </summary>
        private string ManifestPathToToolName(string FilePath)
        {
            // Drops the directory and only the last extension: 'plugins\weather.v2.json' gives
            // 'weather.v2'.
            return Path.GetFileNameWithoutExtension(FilePath);
        }
        private async Task<bool> ProcessFileAsync(string FilePath)
        {
            // Lowercased so '.URL' and '.Json' reach the matching branches; any other extension
            // falls to the default, which logs a warning and returns false.
            switch (Path.GetExtension(FilePath).ToLower())
            {
                case ".url":
                    return await ProcessUrlFileAsync(FilePath);
                case ".json":
                    return await ProcessJsonFileAsync(FilePath);
                default:
                    {
                        var warnMsg = $"ignoring OpenAI plugin file: Reason='only .url and .json file extensions are supported', Path='{FilePath}'";
                        AnotarLogger.Warn($"{warnMsg}");
                        return false;
                    }
            }
        }
        private async Task<bool> ProcessUrlFileAsync(string FilePath)
        {
            var pluginName = ManifestPathToToolName(FilePath);
            try
            {
                // Reading the URL file and the import can both throw; the catch below logs any
                // exception and returns false, so these failures reach the caller only as a false
                // result.
                KernelPlugin plugin = await _semanticKernel.CreatePluginFromOpenAIAsync(pluginName, GetUrlFromFile(FilePath));
                return _toolRegistry.Register(pluginName, plugin, "OpenAi plugin");
            }
            catch (Exception ex)
            {
                var msg = $"failed to import OpenAI plugin: Path='{FilePath}'";
                AnotarLogger.ErrorException($"{msg}", ex);
                return false;
            }
        }
        private async Task<bool> ProcessJsonFileAsync(string FilePath)
        {
            var pluginName = ManifestPathToToolName(FilePath);
            try
            {
                // Unlike the .url branch, the kernel receives the local file path itself rather
                // than a URL.
                KernelPlugin plugin = await _semanticKernel.CreatePluginFromOpenAIAsync(pluginName, FilePath);
                return _toolRegistry.Register(pluginName, plugin, "OpenAi plugin");                
            } 
            catch (Exception ex)
            {
                var msg = $"failed to import OpenAI plugin: Path='{FilePath}'";
                AnotarLogger.ErrorException($"{msg}", ex);
                return false;
            }
        }
        /// <summary>
        /// Extracts the URL field from a .url file
        /// </summary>
        /// <exception cref="FileNotFoundException">thrown if the .url file doesn't exist.</exception>
        /// <exception cref="FormatException">thrown if the .url file doesn't contain a URL field, or if the URL field is not a valid URL</exception>
        private static Uri GetUrlFromFile(string FilePath)
        {
            if (!File.Exists(FilePath))
                throw new FileNotFoundException($"URL file not found: Path='{FilePath}'");
            // Takes the first line that begins with 'URL=' in any letter case; later URL lines are
            // ignored, and a file with none raises FormatException.
            var url = File.ReadAllLines(FilePath).FirstOrDefault(line => line.StartsWith("URL=", StringComparison.InvariantCultureIgnoreCase));
            if (url == null)
                throw new FormatException($"invalid URL file format: Path='{FilePath}'");
            // Strips the four-character prefix, so 'url=abc' yields 'abc'; that text must then
            // parse as an absolute URI or a FormatException follows.
            var extractedUrl = url[4..];
            if (!Uri.TryCreate(extractedUrl, UriKind.Absolute, out Uri urlAsUri))
                throw new FormatException($"the URL file does not contain a valid URL: Path='{FilePath}', URL='{extractedUrl}'");
            return urlAsUri;
        }
        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops; the watcher is disposed only on
            // the explicit path where disposing is true.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _pluginCollectionWatcher.Dispose();
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Newtonsoft.Json shape that binds a JSON object's 'auth' member to an Auth instance.
    /// </summary>
    class OpenAiManifest
    {
        [JsonProperty("auth")]
        public Auth Auth { get; set; }
    }
    /// <summary>
    /// Binds the 'type' string inside that 'auth' object.
    /// </summary>
    class Auth
    {
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
