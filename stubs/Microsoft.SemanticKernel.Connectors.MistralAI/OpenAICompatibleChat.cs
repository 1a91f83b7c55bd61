// Part of the small local replacement of the Microsoft.SemanticKernel.Connectors.MistralAI/.Ollama
// packages (not available here): registers an OpenAI chat completion service for an
// OpenAI-compatible endpoint, rewriting request bodies to what those servers accept.
using System.ClientModel;
using System.ClientModel.Primitives;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.SemanticKernel.ChatCompletion;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using OpenAI;

namespace Microsoft.SemanticKernel;

internal static class OpenAICompatibleChat
{
    public static IKernelBuilder Add(IKernelBuilder builder, string modelId, string apiKey, Uri endpoint, string serviceId,
        HttpClient httpClient, bool dropStreamOptions)
    {
        builder.Services.AddKeyedSingleton<IChatCompletionService>(serviceId, (sp, _) =>
        {
            var options = new OpenAIClientOptions
            {
                Endpoint = endpoint,
                // Like the OpenAI connector: the given client, else one from the services, else a new one.
                Transport = new HttpClientPipelineTransport(httpClient ?? sp.GetService<HttpClient>() ?? new HttpClient()),
                RetryPolicy = new ClientRetryPolicy(0),
                NetworkTimeout = Timeout.InfiniteTimeSpan,
            };
            options.AddPolicy(new RequestRewritePolicy(dropStreamOptions), PipelinePosition.PerCall);
            var client = new OpenAIClient(new ApiKeyCredential(string.IsNullOrEmpty(apiKey) ? "none" : apiKey), options);
            return new OpenAIChatCompletionService(modelId, client, sp.GetService<ILoggerFactory>());
        });
        return builder;
    }

    /// <summary>The OpenAI client sends "max_completion_tokens", which Mistral rejects and Ollama ignores: send "max_tokens".</summary>
    private sealed class RequestRewritePolicy(bool dropStreamOptions) : PipelinePolicy
    {
        public override void Process(PipelineMessage message, IReadOnlyList<PipelinePolicy> pipeline, int currentIndex)
        {
            Rewrite(message.Request);
            ProcessNext(message, pipeline, currentIndex);
        }

        public override ValueTask ProcessAsync(PipelineMessage message, IReadOnlyList<PipelinePolicy> pipeline, int currentIndex)
        {
            Rewrite(message.Request);
            return ProcessNextAsync(message, pipeline, currentIndex);
        }

        private void Rewrite(PipelineRequest request)
        {
            if (request.Content is null) return;
            using var buffer = new MemoryStream();
            request.Content.WriteTo(buffer);
            if (buffer.Length == 0 || buffer.GetBuffer()[0] != (byte)'{') return;
            buffer.Position = 0;
            if (JsonNode.Parse(buffer) is not JsonObject body) return;
            if (body.Remove("max_completion_tokens", out var maxTokens)) body["max_tokens"] = maxTokens;
            if (dropStreamOptions) body.Remove("stream_options");
            request.Content = System.ClientModel.BinaryContent.Create(BinaryData.FromString(body.ToJsonString()));
        }
    }
}
