using System.Runtime.Serialization;

namespace Evtanix.DesktopAssistant.Core.Json;

/// <summary>
/// The models the backend serves. Each value is the model id the provider knows.
/// </summary>
public enum InternalLanguageModel
{
	[EnumMember(Value = "gpt-4.1-nano")] GPT_4_1_Nano,
	[EnumMember(Value = "gpt-4o-mini")] Ask,
	[EnumMember(Value = "text-embedding-3-small")] SmallEmbeddingModel1,
	[EnumMember(Value = "mistral-small-latest")] MistralSmall,
	[EnumMember(Value = "phi-3-mini")] Phi3Mini,
	[EnumMember(Value = "deepseek-chat")] DsChat,
	[EnumMember(Value = "pixtral-12b")] PixTral12B,
	[EnumMember(Value = "gemini-2.0-flash")] GoogleGemini20Flash,
	[EnumMember(Value = "grok-3-mini")] XaiGrok3Mini,
	[EnumMember(Value = "grok-3")] XaiGrok3,
	[EnumMember(Value = "claude-3-7-sonnet")] AnthropicClaude37Sonnet,
	[EnumMember(Value = "deepseek-reasoner")] DeepseekR1,
	[EnumMember(Value = "deepseek-r1-distill-llama-70b")] DeepseekR1Distill,
}

/// <summary>
/// The models an agent can chat with. Each value is the name shown to the user and the kernel's
/// service id; the model it maps to is given by ToLanguageModel.
/// </summary>
public enum InternalChatLanguageModel
{
	[EnumMember(Value = "GPT-4o mini")] GPT_4_O_Mini,
	[EnumMember(Value = "GPT-4.1 nano")] GPT_4_1_Nano,
	[EnumMember(Value = "Phi-3 mini")] Phi3Mini,
	[EnumMember(Value = "Mistral Small")] MistralSmall,
	[EnumMember(Value = "Gemini 2.0 Flash")] GoogleGemini20Flash20250205,
	[EnumMember(Value = "Grok 3 mini")] XaiGrok3Mini,
	[EnumMember(Value = "Grok 3")] XaiGrok3Standard,
	[EnumMember(Value = "Claude 3.7 Sonnet")] AnthropicClaude37Sonnet,
	[EnumMember(Value = "DeepSeek R1")] DeepseekR1,
	[EnumMember(Value = "DeepSeek R1 Distill")] DeepseekR1Distill,
	[EnumMember(Value = "DeepSeek Chat")] DsChat,
}

public enum InternalChatVisionLanguageModel
{
	[EnumMember(Value = "PixTral 12B")] PixTral_12B_Vision,
}

public enum InternalTextToImageModel
{
	[EnumMember(Value = "dall-e-2")] DallE2,
	[EnumMember(Value = "dall-e-3")] DallE3,
}

public enum InternalAudioToTextModel
{
	[EnumMember(Value = "whisper-1")] Whisper1,
	[EnumMember(Value = "gpt-4o-audio-preview")] GPT_4o_Audio_Preview,
}

/// <summary>
/// Each value is the path segment of the provider's proxy on the backend (/semantic/{provider}).
/// </summary>
public enum InternalModelProvider
{
	[EnumMember(Value = "openai")] OpenAI,
	[EnumMember(Value = "mistral")] Mistral,
}
