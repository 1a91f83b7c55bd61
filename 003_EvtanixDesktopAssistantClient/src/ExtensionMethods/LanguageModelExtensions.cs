using EnumsNET;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.Json;
using Evtanix.DesktopAssistant.Core.Json.DiagnosticData;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Connectors.OpenAI;

namespace Evtanix.DesktopAssistant.Client.ExtensionMethods;

/// <summary>
/// What is known of each built-in model: who serves it, its sizes and its price.
/// </summary>
public static class LanguageModelExtensions
{
	private record ModelInfo(InternalModelProvider Provider, int MaxTokens, int MaxCompletionTokens, long PromptCredits, long CompletionCredits, bool SupportsFunctionCall = true);

	private static readonly Dictionary<InternalLanguageModel, ModelInfo> Models = new()
	{
		[InternalLanguageModel.GPT_4_1_Nano] = new(InternalModelProvider.OpenAI, 1_047_576, 32_768, Constants.GPT_4_1_NANO_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_1_NANO_COMPLETION_CREDIT_PER_TOKEN),
		[InternalLanguageModel.Ask] = new(InternalModelProvider.OpenAI, 128_000, 16_384, Constants.GPT_4_O_MINI_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_O_MINI_COMPLETION_CREDIT_PER_TOKEN),
		[InternalLanguageModel.SmallEmbeddingModel1] = new(InternalModelProvider.OpenAI, 8_191, 0, Constants.TEXT_EMBEDDING_3_SMALL_PROMPT_CREDITS_PER_TOKEN, 0, false),
		[InternalLanguageModel.MistralSmall] = new(InternalModelProvider.Mistral, 32_000, 8_192, Constants.MISTRAL_SMALL_PROMPT_CREDITS_PER_TOKEN, Constants.MISTRAL_SMALL_COMPLETION_CREDIT_PER_TOKEN),
		[InternalLanguageModel.Phi3Mini] = new(InternalModelProvider.OpenAI, 128_000, 4_096, Constants.MISTRAL_7B_PROMPT_CREDITS_PER_TOKEN, Constants.MISTRAL_7B_COMPLETION_CREDIT_PER_TOKEN, false),
		[InternalLanguageModel.DsChat] = new(InternalModelProvider.OpenAI, 64_000, 8_192, Constants.GPT_4_O_MINI_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_O_MINI_COMPLETION_CREDIT_PER_TOKEN),
		[InternalLanguageModel.PixTral12B] = new(InternalModelProvider.Mistral, 128_000, 8_192, Constants.MISTRAL_NEMO_PROMPT_CREDITS_PER_TOKEN, Constants.MISTRAL_NEMO_COMPLETION_CREDIT_PER_TOKEN, false),
		[InternalLanguageModel.GoogleGemini20Flash] = new(InternalModelProvider.OpenAI, 1_048_576, 8_192, Constants.GPT_4_1_NANO_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_1_NANO_COMPLETION_CREDIT_PER_TOKEN),
		[InternalLanguageModel.XaiGrok3Mini] = new(InternalModelProvider.OpenAI, 131_072, 16_384, Constants.GPT_4_1_MINI_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_1_MINI_COMPLETION_CREDIT_PER_TOKEN),
		[InternalLanguageModel.XaiGrok3] = new(InternalModelProvider.OpenAI, 131_072, 16_384, Constants.GPT_4_1_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_1_COMPLETION_CREDIT_PER_TOKEN),
		[InternalLanguageModel.AnthropicClaude37Sonnet] = new(InternalModelProvider.OpenAI, 200_000, 64_000, Constants.GPT_4_O_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_O_COMPLETION_CREDIT_PER_TOKEN),
		[InternalLanguageModel.DeepseekR1] = new(InternalModelProvider.OpenAI, 64_000, 8_192, Constants.GPT_4_1_MINI_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_1_MINI_COMPLETION_CREDIT_PER_TOKEN, false),
		[InternalLanguageModel.DeepseekR1Distill] = new(InternalModelProvider.OpenAI, 128_000, 8_192, Constants.GPT_4_1_NANO_PROMPT_CREDITS_PER_TOKEN, Constants.GPT_4_1_NANO_COMPLETION_CREDIT_PER_TOKEN, false),
	};

	public static InternalLanguageModel ToLanguageModel(this InternalChatLanguageModel Model) => Model switch
	{
		InternalChatLanguageModel.GPT_4_O_Mini => InternalLanguageModel.Ask,
		InternalChatLanguageModel.GPT_4_1_Nano => InternalLanguageModel.GPT_4_1_Nano,
		InternalChatLanguageModel.Phi3Mini => InternalLanguageModel.Phi3Mini,
		InternalChatLanguageModel.MistralSmall => InternalLanguageModel.MistralSmall,
		InternalChatLanguageModel.GoogleGemini20Flash20250205 => InternalLanguageModel.GoogleGemini20Flash,
		InternalChatLanguageModel.XaiGrok3Mini => InternalLanguageModel.XaiGrok3Mini,
		InternalChatLanguageModel.XaiGrok3Standard => InternalLanguageModel.XaiGrok3,
		InternalChatLanguageModel.AnthropicClaude37Sonnet => InternalLanguageModel.AnthropicClaude37Sonnet,
		InternalChatLanguageModel.DeepseekR1 => InternalLanguageModel.DeepseekR1,
		InternalChatLanguageModel.DeepseekR1Distill => InternalLanguageModel.DeepseekR1Distill,
		_ => InternalLanguageModel.DsChat,
	};

	public static InternalLanguageModel ToLanguageModel(this InternalChatVisionLanguageModel Model) => InternalLanguageModel.PixTral12B;

	public static InternalModelProvider GetProvider(this InternalLanguageModel Model) => Models[Model].Provider;
	public static int GetMaxTokens(this InternalLanguageModel Model) => Models[Model].MaxTokens;

	/// <summary>
	/// An estimate of four characters a token, scaled by Factor to stay on the safe side.
	/// </summary>
	public static int ComputeTokenCount(this InternalLanguageModel Model, string Text, double Factor) => (int)Math.Ceiling((Text?.Length ?? 0) / 4.0 * Factor);

	public static long ComputeCredits(this InternalLanguageModel Model, int PromptTokens, int CompletionTokens)
		=> PromptTokens * Models[Model].PromptCredits + CompletionTokens * Models[Model].CompletionCredits;

	public static ModelProvider GetProvider(this InternalChatLanguageModel Model) => Model.ToLanguageModel().GetProvider() == InternalModelProvider.Mistral ? ModelProvider.Mistral : ModelProvider.OpenAI;
	public static int GetMaxTokens(this InternalChatLanguageModel Model) => Model.ToLanguageModel().GetMaxTokens();
	public static int GetMaxCompletionTokens(this InternalChatLanguageModel Model) => Models[Model.ToLanguageModel()].MaxCompletionTokens;
	public static bool SupportsFunctionCall(this InternalChatLanguageModel Model) => Models[Model.ToLanguageModel()].SupportsFunctionCall;
	public static int ComputeTokenCount(this InternalChatLanguageModel Model, string Text, double Factor) => Model.ToLanguageModel().ComputeTokenCount(Text, Factor);
	public static long ComputeCredits(this InternalChatLanguageModel Model, int PromptTokens, int CompletionTokens) => Model.ToLanguageModel().ComputeCredits(PromptTokens, CompletionTokens);

	/// <summary>
	/// An estimate of the tokens the plugin's function definitions take in a request.
	/// </summary>
	public static int ComputeTokenCount(this KernelPlugin Plugin, string ModelName, NLog.Logger Logger)
	{
		var definitions = string.Join('\n', Plugin.Select(f => $"{Plugin.Name}-{f.Name}: {f.Description} " +
			string.Join(", ", f.Metadata.Parameters.Select(p => $"{p.Name} ({p.ParameterType?.Name}): {p.Description}"))));
		var count = InternalLanguageModel.Ask.ComputeTokenCount(definitions, 1.1);
		Logger.Trace($"token count of plugin '{Plugin.Name}' for model '{ModelName}': {count}");
		return count;
	}

	public static IKernelBuilder AddExternalLanguageModelsChatCompletion(this IKernelBuilder Builder, string modelId, string apiKey, string serviceId, HttpClient httpClient)
		=> Builder.AddOpenAIChatCompletion(modelId: modelId, apiKey: apiKey, serviceId: serviceId, httpClient: httpClient);

	public static void PopulateDiagnosticData(this ChatMessageContent Content, MessageDiagnosticData DiagnosticData, ILanguageModel Model)
	{
		DiagnosticData.Model = Model.Name;
		DiagnosticData.Usage = GetUsage(Content.Metadata, (p, c) => Model.ComputeCredits(p, c));
	}

	public static void PopulateDiagnosticData(this ChatMessageContent Content, MessageDiagnosticData DiagnosticData, InternalLanguageModel Model)
	{
		DiagnosticData.Model = Model.AsString(EnumFormat.EnumMemberValue);
		DiagnosticData.Usage = GetUsage(Content.Metadata, (p, c) => Model.ComputeCredits(p, c));
	}

	public static void PopulateDiagnosticData(this KernelContent Content, KernelContentDiagnosticData DiagnosticData, InternalAudioToTextModel Model)
	{
		DiagnosticData.Model = Model.AsString(EnumFormat.EnumMemberValue);
		DiagnosticData.Usage = GetUsage(Content.Metadata, (_, _) => 0);
	}

	public static void PopulateDiagnosticData(this FunctionResult Result, KernelFunctionDiagnosticData DiagnosticData, InternalLanguageModel Model)
	{
		DiagnosticData.Model = Model.AsString(EnumFormat.EnumMemberValue);
		DiagnosticData.Usage = GetUsage(Result.Metadata ?? Result.GetValue<KernelContent>()?.Metadata, (p, c) => Model.ComputeCredits(p, c));
	}

	private static Usage GetUsage(IReadOnlyDictionary<string, object?>? Metadata, Func<int, int, long> Credits)
	{
		var usage = new Usage();
		if (Metadata?.GetValueOrDefault("Usage") is OpenAI.Chat.ChatTokenUsage tokens)
		{
			usage.PromptTokens = tokens.InputTokenCount;
			usage.CompletionTokens = tokens.OutputTokenCount;
			usage.TotalTokens = tokens.TotalTokenCount;
			usage.Credits = Credits(tokens.InputTokenCount, tokens.OutputTokenCount).ToString();
		}
		return usage;
	}
}
