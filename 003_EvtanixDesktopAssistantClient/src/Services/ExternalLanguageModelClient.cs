/*
 * Resolves model names of the form "provider/model" against the external providers in the instance
 * configuration. GetModel returns an ExternalLanguageModel built from the matching configuration
 * entries, or null when the provider or model is not configured. GetApiKey and GetHttpClient throw
 * for an unknown provider. HTTP clients are cached per provider URL, and each one sends through a
 * handler that redirects requests for a hard-coded API host to that URL.
 */
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client.Model;
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Services {
    public class ExternalLanguageModelClient {
        private static Logger AnotarLogger = LogManager.GetLogger(typeof(ExternalLanguageModelClient).FullName);

        private readonly InstanceConfiguration _configuration;
        /// <summary>
        /// These names round-trip through the parsers below: provider "p" with model "m/x" gives
        /// "p/m/x", which splits back into "p" and "m/x".
        /// </summary>
        public IEnumerable<string> LanguageModelNames => _configuration.ExternalModelProviders
            .SelectMany(x => x.Models.Select(y => $"{x.Name}/{y.Name}"));

        /// <summary>
        /// Keyed by provider URL, not by provider name, and filled on demand by GetHttpClient.
        /// </summary>
        private IDictionary<string, HttpClient> _httpClients { get; } = new Dictionary<string, HttpClient>();

        public ExternalLanguageModelClient(InstanceConfiguration Configuration) {
            string logMsg = $"initializing external language model client";
            AnotarLogger.Info($"{logMsg}");

            _configuration = Configuration;
        }

        /// <summary>
        /// A name without a slash throws from GetModelProviderName; null comes back only when the
        /// name is well formed but not configured.
        /// </summary>
        public ILanguageModel GetModel(string Name) {
            string providerName = GetModelProviderName(Name);

            if (_configuration.ExternalModelProviders.FirstOrDefault(x => x.Name == providerName) is not ExternalModelProvider provider) {
                return null;
            }

            string externalName = GetExternalModelName(Name);
            if (provider.Models.FirstOrDefault(x => x.Name == externalName) is not ExternalModel model) {
                return null;
            }

            // The full "provider/model" name becomes the model's name, and the name without the
            // provider prefix is passed separately as ExternalName.
            return new ExternalLanguageModel(Name, ModelProvider.External, model.MaxTokens, ExternalName: externalName, MaxCompletionTokens: model.MaxCompletionTokens, SupportsFunctionCall: model.SupportsFunctionCall);
        }

        public string GetApiKey(string modelName) {
            string providerName = GetModelProviderName(modelName);

            if (_configuration.ExternalModelProviders.FirstOrDefault(x => x.Name == providerName) is not ExternalModelProvider provider) {
                throw new System.ArgumentException($"External model provider not found: '{providerName}'");
            }
            // The key is returned as configured, with no check that it is set.
            return provider.ApiKey;
        }

        public HttpClient GetHttpClient(string ModelName) {
            string providerName = GetModelProviderName(ModelName);

            if (_configuration.ExternalModelProviders.FirstOrDefault(x => x.Name == providerName) is not ExternalModelProvider provider) {
                throw new System.ArgumentException($"External model provider not found: '{providerName}'");
            }

            // Providers that share a URL share one client, and the log names only the provider
            // that created it.
            if (!_httpClients.ContainsKey(provider.Url)) {
                string logMsg = $"creating HttpClient for external provider: Name='{providerName}', Url='{provider.Url}'";
                AnotarLogger.Debug($"{logMsg}");
                HttpClient client = new(new ExternalLanguageModelsHttpMessageHandler(provider.Url));
                _httpClients.Add(provider.Url, client);
            }
            return _httpClients[provider.Url];
        }

        /// <summary>
        /// Takes the first segment: "a/b/c" gives "a" and "/m" gives an empty provider name.
        /// </summary>
        private static string GetModelProviderName(string Name) {
            string[] parts = Name.Split('/');
            if (parts.Length < 2) {
                throw new System.ArgumentException($"Invalid external model name: '{Name}'");
            }
            return parts[0];
        }

        private static string GetExternalModelName(string Name) {
            string[] parts = Name.Split('/');
            if (parts.Length < 2) {
                throw new System.ArgumentException($"Invalid external model name: '{Name}'");
            }
            // Everything after the first segment is kept, so "a/b/c" gives "b/c".
            return string.Join('/', parts.Skip(1));
        }

        private class ExternalLanguageModelsHttpMessageHandler : HttpClientHandler {
            private static Logger AnotarLogger = LogManager.GetLogger(typeof(ExternalLanguageModelClient).FullName + "/" + nameof(ExternalLanguageModelsHttpMessageHandler));

            private readonly string _serverUrl;

            public ExternalLanguageModelsHttpMessageHandler(string ServerUrl) {
                _serverUrl = ServerUrl;
            }

            /// <summary>
            /// The rewrite joins the server URL and the original path and query as plain strings,
            /// so any path already in the server URL stays in front. Requests to other hosts pass
            /// through unchanged.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) {
                // Redirect API calls to the server URL
                if (request.RequestUri != null && request.RequestUri.Host.Equals("api.openai.com", System.StringComparison.OrdinalIgnoreCase)) {
                    request.RequestUri = new System.Uri(_serverUrl + request.RequestUri.PathAndQuery);
                }

                // Only the local path is logged, so the host and query string stay out of the
                // trace.
                string logMsg = $"sending API request: Uri='{request.RequestUri.LocalPath}', Method='{request.Method}'";
                AnotarLogger.Trace($"{logMsg}");

                return base.SendAsync(request, cancellationToken);
            }
        }

        private class OpenAiRequest {
            public string model { get; set; }
        }
    }
}
