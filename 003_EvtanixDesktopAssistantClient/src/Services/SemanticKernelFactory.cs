/*
 * Builds Semantic Kernel instances that hold the app's OpenAI and Mistral model services, either
 * as one full kernel or as a one-model kernel on demand. Create registers embedding, image
 * generation, audio transcription and vision services, then one chat completion service for every
 * chat model enum value, with the enum's member value as service id and its mapped model's value
 * as model id. CreateTransient registers a single chat service for an OpenAI, Mistral, Ollama or
 * external provider. Both methods send the HTTP clients the kernel builds through the same
 * injected handler.
 */
using EnumsNET;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Json;
using NLog;
using System;
using System.Net.Http;

namespace Evtanix.DesktopAssistant.Client.Services;

public class SemanticKernelFactory
{
	/// <summary>
	/// Static NLog logger shared by every instance, used for info and debug traces of kernel
	/// creation.
	/// </summary>
	private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.SemanticKernelFactory");

	/// <summary>
	/// Used as the primary message handler for every HttpClient the built kernels create, so one
	/// handler instance is shared across all kernels from this factory.
	/// </summary>
	private readonly DelegatingHandler _delegatingHandler;
	/// <summary>
	/// Supplies the ready-made HttpClient handed to the Ollama chat service in CreateTransient.
	/// </summary>
	private readonly OllamaClient _ollamaClient;
	private readonly ExternalLanguageModelClient _externalLanguageModelClient;

	/// <summary>
	/// Only stores the injected collaborators; kernels are built later, on each Create or
	/// CreateTransient call.
	/// </summary>
	public SemanticKernelFactory(DelegatingHandler DelegatingHandler, OllamaClient OllamaClient, ExternalLanguageModelClient ExternalLanguageModelClient)
	{
		_delegatingHandler = DelegatingHandler;
		_ollamaClient = OllamaClient;
		_externalLanguageModelClient = ExternalLanguageModelClient;
	}

	/// <summary>
	/// Returns a new kernel on every call; nothing is cached, so callers that want one shared
	/// kernel must keep the result themselves.
	/// </summary>
	public Kernel Create()
	{
		var l_Message = "initializing Semantic Kernel"; AnotarLogger.Info("" + l_Message);

		var l_KernelBuilder = Kernel.CreateBuilder()
			// Create services for document splitting, embedding and retrieval
			.AddOpenAITextEmbeddingGeneration(
				modelId: InternalLanguageModel.SmallEmbeddingModel1.AsString(EnumFormat.EnumMemberValue),
				apiKey: "OPEN_AI_API_KEY",
				orgId: "OPEN_AI_ORGANIZATION",
				serviceId: InternalLanguageModel.SmallEmbeddingModel1.AsString(EnumFormat.EnumMemberValue))
			// Create services for image generation
			.AddOpenAITextToImage(
				modelId: InternalTextToImageModel.DallE3.AsString(EnumFormat.EnumMemberValue),
				apiKey: "OPEN_AI_API_KEY",
				orgId: "OPEN_AI_ORGANIZATION",
				serviceId: InternalTextToImageModel.DallE3.AsString(EnumFormat.EnumMemberValue))
			.AddOpenAITextToImage(
				modelId: InternalTextToImageModel.DallE2.AsString(EnumFormat.EnumMemberValue),
				apiKey: "OPEN_AI_API_KEY",
				orgId: "OPEN_AI_ORGANIZATION",
				serviceId: InternalTextToImageModel.DallE2.AsString(EnumFormat.EnumMemberValue))
			// Create services for audio transcription
			.AddOpenAIAudioToText(
				modelId: InternalAudioToTextModel.Whisper1.AsString(EnumFormat.EnumMemberValue),
				apiKey: "OPEN_AI_API_KEY",
				orgId: "OPEN_AI_ORGANIZATION",
				serviceId: InternalAudioToTextModel.Whisper1.AsString(EnumFormat.EnumMemberValue))
			// Create services for image description
			.AddMistralChatCompletion(
				modelId: InternalChatVisionLanguageModel.PixTral_12B_Vision.ToLanguageModel().AsString(EnumFormat.EnumMemberValue),
				apiKey: "MISTRAL_API_KEY",
				serviceId: InternalChatVisionLanguageModel.PixTral_12B_Vision.AsString(EnumFormat.EnumMemberValue));

		// Create services for chat completion
		foreach (var l_CurrentModelChatEnum in (InternalChatLanguageModel[])Enum.GetValues(typeof(InternalChatLanguageModel)))
		{
			// The service id is the chat enum's own member value, which callers use to pick this
			// service out of the kernel.
			var l_CurrentServiceId = l_CurrentModelChatEnum.AsString(EnumFormat.EnumMemberValue);

			// The chat enum maps to a language model whose member value is the model id actually
			// sent to the provider, so two chat entries can share one underlying model under
			// different service ids.
			var l_InternalLanguageModel = l_CurrentModelChatEnum.ToLanguageModel();
			var l_CurrentActualModelId = l_InternalLanguageModel.AsString(EnumFormat.EnumMemberValue);
			var l_Provider = l_InternalLanguageModel.GetProvider();

			l_Message = $"registering chat completion service for model '{l_CurrentServiceId}': " +
				$"Provider='{l_Provider}', ActualModel='{l_CurrentActualModelId}'"; AnotarLogger.Debug("" + l_Message);

			// Providers other than OpenAI and Mistral are logged above but get no service
			// registered.
			if (l_Provider == InternalModelProvider.OpenAI)
			{
				l_KernelBuilder.AddOpenAIChatCompletion(
					modelId: l_CurrentActualModelId,
					apiKey: "OPEN_AI_API_KEY",
					orgId: "OPEN_AI_ORGANIZATION",
					serviceId: l_CurrentServiceId);
			}
			else if (l_Provider == InternalModelProvider.Mistral)
			{
				l_KernelBuilder.AddMistralChatCompletion(
					modelId: l_CurrentActualModelId,
					apiKey: "MISTRAL_API_KEY",
					serviceId: l_CurrentServiceId);
			}
		}

		// Configure a default HTTP client for all the services that SemanticKernel can use
		l_KernelBuilder.Services.ConfigureHttpClientDefaults(
			httpClientBuilder => httpClientBuilder.ConfigurePrimaryHttpMessageHandler(() => _delegatingHandler).SetHandlerLifetime(Timeout.InfiniteTimeSpan));

		// Create the kernel from the builder's services
		var l_Kernel = l_KernelBuilder.Build();

		// The infinite handler lifetime stops the HTTP client factory from expiring and recycling
		// the pipeline built around the shared handler instance.
		return l_Kernel;
	}

	/// <summary>
	/// ModelName becomes the service id and ExternalModelName the provider's model id; the kernel
	/// holds only this one chat service.
	/// </summary>
	public Kernel CreateTransient(ModelProvider ModelProvider, string ModelName, string ExternalModelName)
	{
		var l_Message = $"creating transient Semantic Kernel: ModelProvider='{ModelProvider}', " +
			$"ModelId='{ExternalModelName}', ServiceId='{ModelName}'"; AnotarLogger.Info("" + l_Message);

		var l_KernelBuilder = Kernel.CreateBuilder();

		switch (ModelProvider)
		{
			case ModelProvider.OpenAI:
				l_KernelBuilder = l_KernelBuilder.AddOpenAIChatCompletion(
					modelId: ExternalModelName,
					apiKey: "OPEN_AI_API_KEY",
					orgId: "OPEN_AI_ORGANIZATION",
					serviceId: ModelName);
				break;

			case ModelProvider.Mistral:
				l_KernelBuilder = l_KernelBuilder.AddMistralChatCompletion(
					modelId: ExternalModelName,
					apiKey: "MISTRAL_API_KEY",
					serviceId: ModelName);
				break;

			case ModelProvider.Ollama:
				l_KernelBuilder = l_KernelBuilder.AddOllamaChatCompletion(
					modelId: ExternalModelName,
					serviceId: ModelName,
					httpClient: _ollamaClient.HttpClient);
				break;

			case ModelProvider.External:
				// The external client is asked for a key and an HttpClient per ModelName, so each
				// external model can use its own endpoint and credentials.
				string l_ApiKey = _externalLanguageModelClient.GetApiKey(ModelName);

				// Cannot use null or whitespace as API key, so we use a dummy value instead
				if (string.IsNullOrWhiteSpace(l_ApiKey))
					l_ApiKey = "DUMMY_API_KEY";

				l_KernelBuilder = l_KernelBuilder.AddExternalLanguageModelsChatCompletion(
					modelId: ExternalModelName,
					apiKey: l_ApiKey,
					serviceId: ModelName,
					httpClient: _externalLanguageModelClient.GetHttpClient(ModelName));
				break;

			// A provider value without a case fails loudly instead of returning a kernel with no
			// chat service.
			default:
				throw new NotImplementedException($"No kernel builder for model provider '{ModelProvider}'");
		}

		// Configure a default HTTP client for all the services that SemanticKernel can use
		l_KernelBuilder.Services.ConfigureHttpClientDefaults(
			httpClientBuilder => httpClientBuilder.ConfigurePrimaryHttpMessageHandler(() => _delegatingHandler).SetHandlerLifetime(Timeout.InfiniteTimeSpan));

		// Create the kernel from the builder's services
		var l_Kernel = l_KernelBuilder.Build();

		return l_Kernel;
	}
}
