// Small local replacement of the Microsoft.SemanticKernel.Connectors.Ollama package (not available
// here): Ollama chat completion handed on to the Semantic Kernel OpenAI connector against the
// Ollama server's OpenAI-compatible /v1/ endpoint: httpClient.BaseAddress, else the OpenAI host,
// which the caller's handler (OllamaClient's) re-points at the configured Ollama server.
namespace Microsoft.SemanticKernel;

public static class OllamaKernelBuilderExtensions
{
    public static IKernelBuilder AddOllamaChatCompletion(this IKernelBuilder builder, string modelId, HttpClient httpClient = null, string serviceId = null) =>
        OpenAICompatibleChat.Add(builder, modelId, "ollama", new Uri(httpClient?.BaseAddress ?? new Uri("https://api.openai.com/"), "v1/"),
            serviceId, httpClient, dropStreamOptions: false);
}
