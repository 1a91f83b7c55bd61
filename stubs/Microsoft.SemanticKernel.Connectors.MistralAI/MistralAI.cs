// Small local replacement of the Microsoft.SemanticKernel.Connectors.MistralAI package (not
// available here): Mistral chat completion handed on to the Semantic Kernel OpenAI connector, as
// Mistral's API is OpenAI-compatible (default endpoint https://api.mistral.ai/v1/).
using Microsoft.SemanticKernel.Connectors.MistralAI;
using Microsoft.SemanticKernel.Connectors.OpenAI;

namespace Microsoft.SemanticKernel.Connectors.MistralAI
{
    /// <summary>Mistral settings are OpenAI settings, so the OpenAI chat service takes them as they are.</summary>
    public class MistralAIPromptExecutionSettings : OpenAIPromptExecutionSettings { }

    public static class MistralAIToolCallBehavior
    {
        public static ToolCallBehavior AutoInvokeKernelFunctions => ToolCallBehavior.AutoInvokeKernelFunctions;
    }
}

namespace Microsoft.SemanticKernel
{
    public static class MistralAIKernelBuilderExtensions
    {
        public static IKernelBuilder AddMistralChatCompletion(this IKernelBuilder builder, string modelId, string apiKey,
            Uri endpoint = null, string serviceId = null, HttpClient httpClient = null) =>
            // Mistral rejects "stream_options" (422 extra_forbidden), which the OpenAI client sends when streaming.
            OpenAICompatibleChat.Add(builder, modelId, apiKey, endpoint ?? new Uri("https://api.mistral.ai/v1/"), serviceId, httpClient, dropStreamOptions: true);
    }
}
