/*
 * Keeps the tool registry in step with manifest.json files under the custom tools folder. The
 * constructor hands four private callbacks to a PluginCollectionWatcher, which is their only user.
 * FilterFile selects manifests, RegisterFile parses one and registers the resulting tool, and
 * UnregisterFile removes it. ManifestPathToToolName names each tool after the folder holding its
 * manifest, so registering and unregistering a path use the same name. Disposing the provider
 * disposes the watcher.
 */
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Core.Helpers;
using NLog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class CustomToolProvider : IDisposable
    {
        public const string MANIFEST_NAME = "manifest.json";

        private static readonly Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.CustomToolProvider");

        private readonly ToolRegistry _toolRegistry;
        private readonly PluginCollectionWatcher _pluginCollectionWatcher;

        public CustomToolProvider(ToolRegistry ToolRegistry, IInfoDisplay InfoDisplay)
        {
            var LogString = "initializing custom tool provider";
            AnotarLogger.Info($"{LogString}");

            _toolRegistry = ToolRegistry;
            _pluginCollectionWatcher = new PluginCollectionWatcher(
                AppUtils.GetCustomToolsPath(useBackwardsPathCompatibility: true),
                Recursive: true,
                "Custom tools",
                ManifestPathToToolName,
                FilterFile,
                RegisterFile,
                UnregisterFile,
                InfoDisplay
            );
        }

        /// <summary>
        /// Accepts only a manifest.json exactly one folder below the tools root. For root
        /// 'C:\Tools\', 'C:\Tools\grep\manifest.json' passes, but 'C:\Tools\a\b\manifest.json'
        /// fails even though the watcher is recursive. The check is ordinal string equality, so
        /// case and the trailing separator must match.
        /// </summary>
        private bool FilterFile(string FilePath)
        {
            var parentDirectoryPath = Path.GetDirectoryName(Path.GetDirectoryName(FilePath)) + Path.DirectorySeparatorChar;
            var fileName = Path.GetFileName(FilePath);
            return parentDirectoryPath == AppUtils.GetCustomToolsPath(useBackwardsPathCompatibility: true) && fileName == MANIFEST_NAME;
        }

        private Task<bool> RegisterFile(string FilePath)
        {
            return LoadManifest(FilePath);
        }

        private bool UnregisterFile(string FilePath)
        {
            return _toolRegistry.Unregister(ManifestPathToToolName(FilePath));
        }

        private string ManifestPathToToolName(string FilePath)
        {
            return Path.GetFileName(Path.GetDirectoryName(FilePath));
        }

        /// <summary>
        /// Returns false with a warning when the file cannot be read or deserializes to null.
        /// Otherwise it returns whatever the registry reports for the registration.
        /// </summary>
        private async Task<bool> LoadManifest(string FilePath)
        {
            string jsonText;
            try
            {
                jsonText = await File.ReadAllTextAsync(FilePath);
            }
            catch
            {
                var warningReason = $"could not load '{FilePath}'";
                AnotarLogger.Warn($"{warningReason}");
                return false;
            }

            var manifest = JsonHelper.Deserialize<CustomTool>(jsonText);
            if (manifest is null)
            {
                var warningReason = $"could not parse '{FilePath}'";
                AnotarLogger.Warn($"{warningReason}");
                return false;
            }

            var toolName = ManifestPathToToolName(FilePath);
            // The manifest's own folder, with a trailing separator, goes to ToolFactory together
            // with the parsed manifest.
            var prefixPath = Path.GetDirectoryName(FilePath) + Path.DirectorySeparatorChar;
            var tool = ToolFactory.CreateCustomTool(manifest, toolName, prefixPath);
            return _toolRegistry.Register(toolName, tool, "Custom tool");
        }

        #region IDisposable

        /// <summary>
        /// Prevents disposing the watcher twice. With disposing false, nothing managed is touched.
        /// </summary>
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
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
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
