/*
 * Describes custom tools loaded from JSON and runs their shell commands. A CustomTool holds a
 * description and its functions, and each CustomToolFunction pairs a command template with its
 * CustomToolParameter list. ExecuteCommandAsync picks a working directory and calls RenderCommand
 * to fill in the values. It then exports the values as environment variables, runs the command
 * under a timeout and returns the result as indented JSON.
 */
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Core.Helpers;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.Collections;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class CustomTool
    {
        [JsonProperty("description")]
        public string Description { get; set; } = "";

        [JsonProperty("functions")]
        public List<CustomToolFunction> Functions { get; set; } = new();
    }

    public class CustomToolFunction
    {
        private static readonly Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.CustomToolFunction");

        /// <summary>
        /// Name, description and command carry Required.Always, so Newtonsoft rejects a function
        /// that lacks any of them.
        /// </summary>
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; } = "";

        [JsonProperty("description", Required = Required.Always)]
        public string Description { get; set; } = "";

        [JsonProperty("parameters")]
        public List<CustomToolParameter> Parameters { get; set; } = new();

        [JsonProperty("command", Required = Required.Always)]
        public string Command { get; set; } = "";

        [JsonProperty("workingDirectory")]
        public string WorkingDirectory { get; set; } = "";

        [JsonProperty("timeout")]
        public int Timeout { get; set; } = 30;

        /// <summary>
        /// Writes defaults into the caller's dictionary before substituting, which is how
        /// ExecuteCommandAsync later exports them as environment variables too. Throws
        /// KeyNotFoundException for the first missing required parameter.
        /// </summary>
        public string RenderCommand(IDictionary<string, string> ParameterValues)
        {
            foreach (var param in Parameters)
            {
                if (ParameterValues.ContainsKey(param.Name))
                {
                    continue;
                }

                if (param.IsRequired)
                {
                    throw new KeyNotFoundException($"parameter '{param.Name}' is required");
                }
                else
                {
                    ParameterValues[param.Name] = param.DefaultValue ?? "";
                }
            }

            var command = Command;
            foreach (var kvp in ParameterValues)
            {
                // The pattern is the key in double braces. With Command 'grep {{pattern}} in.txt'
                // and pattern = 'foo', the result is 'grep foo in.txt'. Every entry is
                // substituted, including keys not declared in Parameters.
                command = command.Replace($"{{{{{kvp.Key}}}}}", kvp.Value);
            }
            return command;
        }

        public async Task<string> ExecuteCommandAsync(IDictionary<string, string> ParameterValues)
        {
            try
            {
                // Both keys must be present, or the indexer throws an uncaught
                // KeyNotFoundException. They stay in the dictionary, so they are substituted and
                // exported like ordinary parameters.
                string toolPath = ParameterValues["toolPath"];
                string chatroomId = ParameterValues["chatroomId"];
                string sandboxDirectoryPath = AppUtils.GetSandboxedFileSystemPath(chatroomId);
                var workingDirectory = string.IsNullOrEmpty(WorkingDirectory) ? sandboxDirectoryPath : WorkingDirectory;
                var command = RenderCommand(ParameterValues);
                var execString = $"executing custom tool command '{command}'";
                AnotarLogger.Info($"{execString}");

                var environmentVariables = new Dictionary<string, string>();
                // Putting the tool's path first makes its executables win over ones on the
                // inherited PATH.
                environmentVariables["PATH"] = $"{toolPath}{Path.PathSeparator}{Environment.GetEnvironmentVariable("PATH")}";
                foreach (var kvp in ParameterValues)
                {
                    // Keys are upper-cased, so fileName becomes ARGS_FILENAME. Keys differing only
                    // in case share one variable, and the later entry wins.
                    environmentVariables[$"ARGS_{kvp.Key.ToUpper()}"] = kvp.Value;
                }

                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(Timeout));
                var result = await CommandLineHelper.ExecuteAsync(command, workingDirectory, environmentVariables, cts.Token);
                return JsonHelper.Serialize(result, Formatting.Indented, null);
            }
            catch (OperationCanceledException)
            {
                var reason = $"command timed out after {Timeout} seconds";
                var errorString = $"{reason}";
                AnotarLogger.Error($"{errorString}");
                return reason;
            }
        }
    }

    public class CustomToolParameter
    {
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; } = "";

        [JsonProperty("description", Required = Required.Always)]
        public string Description { get; set; } = "";

        /// <summary>
        /// A parameter is required unless the JSON says otherwise. An optional one without a
        /// defaultValue is filled with an empty string.
        /// </summary>
        [JsonProperty("isRequired")]
        public bool IsRequired { get; set; } = true;

        [JsonProperty("defaultValue")]
        public string? DefaultValue { get; set; } = null;
    }
}
