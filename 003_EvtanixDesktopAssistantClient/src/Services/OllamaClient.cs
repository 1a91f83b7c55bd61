/*
 * Discovers the language models an Ollama server offers and keeps them in a shared dictionary
 * keyed by a prefixed name. RefreshLanguageModelsAsync clears that dictionary, fetches the model
 * names from /api/tags and then details for each name from /api/show. It reads the context size
 * and stop strings from the returned parameters text, and sets Connected according to whether the
 * list fetch succeeded. GetModel answers only after a successful refresh. Every request goes
 * through a handler that redirects calls addressed to api.openai.com to the configured server.
 */
using Anotar.NLog;
using Newtonsoft.Json;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Client.Model;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

#nullable enable annotations

namespace Evtanix.DesktopAssistant.Client.Services
{
    public partial class OllamaClient : ReactiveObject
    {
        /// <summary>
        /// Prepended to each server model name to form its registry key, so GetModel accepts
        /// "ollama/llama3" but returns null for "llama3".
        /// </summary>
        private const string NAME_PREFIX = "ollama/";
        private const string MAX_TOKENS_PARAM = "num_ctx";
        private const string STOP_PARAM = "stop";
        /// <summary>
        /// Used when no num_ctx row exists, since FirstOrDefault then yields 0; an explicit value
        /// of 0 also falls back to this.
        /// </summary>
        private const int DEFAULT_MAX_TOKENS = 2048;

        [Reactive]
        public partial bool Connected { get; private set; } = false;

        public IReadOnlyDictionary<string, ILanguageModel> LanguageModels => _languageModels;

        private Dictionary<string, ILanguageModel> _languageModels { get; } = new();

        public const string DEFAULT_SERVER_URL = "http://localhost:11434";
        public string DefaultServerUrl { get; } = DEFAULT_SERVER_URL;
        /// <summary>
        /// Read on every request, so a configuration change applies without rebuilding the client;
        /// empty or whitespace-only settings fall back to the default URL.
        /// </summary>
        public string ServerUrl
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_configuration.OllamaServerUrl))
                {
                    return _configuration.OllamaServerUrl;
                }

                return DEFAULT_SERVER_URL;
            }
        }

        private readonly InstanceConfiguration _configuration;
        public HttpClient HttpClient { get; }

        public OllamaClient(InstanceConfiguration Configuration)
        {
            LogTo.Info($"initializing Ollama client");
            // The handler receives this instance and reads ServerUrl only when a request is sent,
            // by which time _configuration has been assigned.
            HttpClient = new HttpClient(new OllamaHttpMessageHandler(this));
            _configuration = Configuration;
        }

        public async Task<IReadOnlyDictionary<string, ILanguageModel>> RefreshLanguageModelsAsync()
        {
            // Clearing first means a disabled or failed refresh leaves an empty registry rather
            // than models from an earlier refresh.
            _languageModels.Clear();

            if (!_configuration.IsOllamaEnabled)
            {
                Connected = false;
                return _languageModels;
            }

            try
            {
                LogTo.Info($"fetching Ollama language model list: Url='{ServerUrl}'");
                var modelList = await GetLanguageModelsAsync();
                foreach (var model in modelList)
                {
                    // Dictionary.Add throws on a repeated name; the catch below then marks the
                    // client disconnected while the entries added so far remain.
                    _languageModels.Add(model.Name, model);
                    LogTo.Info($"registered Ollama language model: Name='{model.Name}', MaxTokens='{model.MaxTokens}', MaxCompletionTokens='{model.MaxCompletionTokens}'");
                }

                // Set even when some models were skipped, because per-model failures are absorbed
                // inside GetLanguageModelsAsync.
                Connected = true;
            }
            catch (Exception ex)
            {
                LogTo.Error($"Failed to connect to Ollama server: url='{ServerUrl}', reason='{ex.Message}'");
                Connected = false;
            }

            return _languageModels;
        }

        public ILanguageModel? GetModel(string Name)
        {
            if (!Connected)
            {
                return null;
            }

            if (!Name.StartsWith(NAME_PREFIX))
            {
                return null;
            }

            if (_languageModels.TryGetValue(Name, out var model))
            {
                return model;
            }

            return null;
        }

        private async Task<IEnumerable<ILanguageModel>> GetLanguageModelsAsync()
        {
            var apiUrl = $"{ServerUrl}/api/tags";
            // Only a failure of this list request or of its parsing propagates to
            // RefreshLanguageModelsAsync; failures for individual models are logged and skipped in
            // the loop below.
            var modelNames = JsonHelper.Deserialize<OllamaListModelsResponse>(
                    await (await HttpClient.GetAsync(apiUrl).ConfigureAwait(false))
                        .Content.ReadAsStringAsync().ConfigureAwait(false))
                .Models.Select(x => x.Name);

            List<ILanguageModel> modelList = new();

            foreach (var modelName in modelNames)
            {
                try
                {
                    var model = await GetLanguageModelAsync(modelName);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
                catch (Exception ex)
                {
                    LogTo.WarnException($"Failed to get Ollama model info: modelName='{modelName}', reason='{ex.Message}'", ex);
                    continue;
                }
            }

            return modelList;
        }

        private async Task<ILanguageModel?> GetLanguageModelAsync(string ExternalName)
        {
            var apiUrl = $"{ServerUrl}/api/show";
            var postData = $"{{\"name\": \"{ExternalName}\"}}";
            var modelInfo = JsonHelper.Deserialize<OllamaModelInfoResponse>(
                await (await HttpClient.PostAsync(apiUrl, new StringContent(postData)).ConfigureAwait(false))
                    .Content.ReadAsStringAsync().ConfigureAwait(false));

            if (modelInfo == null)
            {
                return null;
            }

            // Each parameter line is split at its first spaces, so a row is a name followed by its
            // whole value; blank lines are dropped.
            var parameterRows = modelInfo.Parameters.Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(" ", 2, StringSplitOptions.RemoveEmptyEntries));

            // A row "num_ctx 4096" splits into ["num_ctx", "4096"] and gives 4096; a non-numeric
            // value makes int.Parse throw, so the caller skips the model.
            var maxTokens = parameterRows.Where(x => x[0].Trim() == MAX_TOKENS_PARAM)
                .Select(x => int.Parse(x[1].Trim())).FirstOrDefault();
            if (maxTokens == 0)
            {
                maxTokens = DEFAULT_MAX_TOKENS;
            }

            // Every stop row contributes one entry with its double quotes removed, so `stop "END"`
            // becomes END; with no stop rows the array is empty.
            var stopStrings = parameterRows.Where(x => x[0].Trim() == STOP_PARAM)
                .Select(x => x[1].Replace("\"", "").Trim()).ToArray();
            // The registry key is the prefixed name, while the unprefixed server name is passed as
            // the last argument.
            return new ExternalLanguageModel(NAME_PREFIX + ExternalName, ModelProvider.Ollama, maxTokens, stopStrings, ExternalName);
        }


        private class OllamaHttpMessageHandler : HttpClientHandler
        {
            private readonly OllamaClient _ollamaClient;

            public OllamaHttpMessageHandler(OllamaClient OllamaClient)
            {
                _ollamaClient = OllamaClient;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                if (request.RequestUri != null && request.RequestUri.Host.Equals("api.openai.com", StringComparison.OrdinalIgnoreCase))
                {
                    request.RequestUri = new Uri(_ollamaClient.ServerUrl + request.RequestUri.PathAndQuery);
                }

                LogTo.Trace($"sending API request: Uri='{request.RequestUri!.LocalPath}', Method='{request.Method}'");
                return base.SendAsync(request, cancellationToken);
            }
        }

        /// <summary>
        /// The initializers keep Models non-null when the JSON omits the property, so the Select in
        /// GetLanguageModelsAsync sees an empty list.
        /// </summary>
        private class OllamaListModelsResponse
        {
            [JsonProperty("models")]
            public List<OllamaModel> Models { get; set; } = new();
        }

        private class OllamaModel
        {
            [JsonProperty("name")]
            public string Name { get; set; } = "";
        }

        /// <summary>
        /// A missing parameters property leaves an empty string, which yields no rows, so the model
        /// gets the default context size and no stop strings.
        /// </summary>
        private class OllamaModelInfoResponse
        {
            [JsonProperty("parameters")]
            public string Parameters { get; set; } = "";
        }
    }
}
