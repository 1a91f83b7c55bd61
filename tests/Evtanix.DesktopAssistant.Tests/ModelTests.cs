using System.ComponentModel;
using System.Text;
using System.Text.Json.Nodes;
using EnumsNET;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.Json;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.AudioToText;
using Microsoft.SemanticKernel.ChatCompletion;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using Microsoft.SemanticKernel.Embeddings;
using Microsoft.SemanticKernel.TextToImage;

namespace Evtanix.DesktopAssistant.Tests;

/// <summary>
/// The app's model clients (external provider, local runner) against the stand-in model server.
/// </summary>
[Collection(nameof(StandIn))]
public class ModelTests(StandIn StandIn)
{
	/// <summary>
	/// Used both as the key the chat service is fetched under and as the name given to
	/// CreateTransient. It joins the provider name Local with its model chat from Create.
	/// </summary>
	private const string Model = "Local/chat";

	/// <summary>
	/// Plugin whose Shout counts its calls, so a test can check how often the model made the kernel
	/// invoke it.
	/// </summary>
	public class Echo
	{
		public int Calls;

		[KernelFunction, Description("Shouts the given text back in capitals.")]
		public string Shout([Description("The text to shout")] string text) { Calls++; return text.ToUpperInvariant() + "!"; }
	}

	/// <summary>
	/// Handler with a plain HttpClientHandler inside, given where the factory expects a delegating
	/// handler.
	/// </summary>
	private sealed class Direct() : DelegatingHandler(new HttpClientHandler());

	private (SemanticKernelFactory Factory, OllamaClient Ollama) Create()
	{
		var configuration = new InstanceConfiguration
		{
			IsOllamaEnabled = true,
			OllamaServerUrl = StandIn.Url + "ollama",
			ExternalModelProviders = [new ExternalModelProvider
			{
				Name = "Local", Url = StandIn.Url + "external", ApiKey = "any-key",
				Models = [new ExternalModel { Name = "chat", MaxTokens = 8192, MaxCompletionTokens = 1024, SupportsFunctionCall = true }],
			}],
		};
		var ollama = new OllamaClient(configuration);
		return (new SemanticKernelFactory(new Direct(), ollama, new ExternalLanguageModelClient(configuration)), ollama);
	}

	private static async Task<(string Whole, string Streamed)> AskAsync(Kernel Kernel, string ServiceId, string Question, PromptExecutionSettings Settings)
	{
		var chat = Kernel.GetRequiredService<IChatCompletionService>(ServiceId);
		var history = new ChatHistory("You are Nova, a helpful assistant.");
		history.AddUserMessage(Question);
		// A null Content becomes an empty string, so the comparisons never meet null.
		var whole = (await chat.GetChatMessageContentAsync(history, Settings, Kernel)).Content ?? "";
		var streamed = new StringBuilder();
		// A new history gives the streamed call the same two messages the first call got, so the
		// two answers can be compared.
		history = new ChatHistory("You are Nova, a helpful assistant.");
		history.AddUserMessage(Question);
		await foreach (var part in chat.GetStreamingChatMessageContentsAsync(history, Settings, Kernel))
			streamed.Append(part.Content);
		return (whole, streamed.ToString());
	}

	[Fact]
	public async Task ExternalProvider_AnswersTakingUpTheQuestion_WholeAndStreamed()
	{
		var kernel = Create().Factory.CreateTransient(ModelProvider.External, Model, "chat");
		var (whole, streamed) = await AskAsync(kernel, Model, "Which planets have rings around them?", new OpenAIPromptExecutionSettings { MaxTokens = 200 });
		// The answer is expected to begin with the name from the system message and to take up the
		// question, and streaming must give the same text.
		Assert.StartsWith("Nova:", whole);
		Assert.Contains("planets have rings", whole);
		Assert.Equal(whole, streamed);
	}

	[Fact]
	public async Task ExternalProvider_CallsTheToolTheQuestionNames_AndAnswersWithItsResult()
	{
		var kernel = Create().Factory.CreateTransient(ModelProvider.External, Model, "chat");
		var echo = new Echo();
		kernel.Plugins.AddFromObject(echo, nameof(Echo));
		var (whole, streamed) = await AskAsync(kernel, Model, "Please Shout \"hello there\" for me.",
			new OpenAIPromptExecutionSettings { MaxTokens = 200, ToolCallBehavior = ToolCallBehavior.AutoInvokeKernelFunctions });
		// AutoInvokeKernelFunctions lets the kernel run the tool itself. Two calls are expected
		// because AskAsync asks twice, once whole and once streamed.
		Assert.Equal(2, echo.Calls);
		Assert.Contains("HELLO THERE!", whole);
		Assert.Contains("HELLO THERE!", streamed);
	}

	[Fact]
	public async Task LocalRunner_ListsItsModelsWithContextLength_AndChats()
	{
		var (factory, ollama) = Create();
		var models = await ollama.RefreshLanguageModelsAsync();
		Assert.True(ollama.Connected);
		// The keys are sorted before comparing so that the order of the returned list does not
		// matter. MaxTokens must carry each model's context length.
		Assert.Equal(["ollama/local-chat:latest", "ollama/local-mini:1b"], models.Keys.Order());
		Assert.Equal(8192, models["ollama/local-chat:latest"].MaxTokens);

		var kernel = factory.CreateTransient(ModelProvider.Ollama, "ollama/local-chat:latest", "local-chat:latest");
		var (whole, _) = await AskAsync(kernel, "ollama/local-chat:latest", "Tell me about the tides.", new OpenAIPromptExecutionSettings());
		Assert.Contains("about the tides", whole);
	}

	[Fact]
	public async Task ExternalProvider_AnswersAJsonPrompt_WithTheExamplesKeysFilledFromTheConversation()
	{
		var kernel = Create().Factory.CreateTransient(ModelProvider.External, Model, "chat");
		// The prompt is filled with the names and the conversation. The result must parse as JSON
		// that names Bob, the one who was asked, as next speaker and lists Charly among the search
		// terms.
		var result = await kernel.InvokePromptAsync(Constants.PREPARE_ANSWER_INSTRUCTION,
			new KernelArguments { ["names"] = "Ana, Bob (Ana's brother)", ["input"] = "Bob: Morning!\nAna: Bob, do you remember when Charly was born?" });
		var json = JsonNode.Parse(result.ToString())!;
		Assert.Equal("Bob", (string?)json["NextSpeaker"]);
		Assert.False((bool)json["ConversationPaused"]!);
		Assert.Equal("English", (string?)json["ConversationLanguage"]);
		Assert.Contains("Charly", json["FullTextSearchQuery"]!.AsArray().Select(x => (string?)x));
	}

	[Fact]
	public async Task Backend_ServesEmbeddingsImagesAndTranscripts_AndCountsCreditsUp()
	{
		var webUi = new CustomWebUi();
		var endpoint = new AzureAdB2cApiEndpoint(StandIn.Configuration, new TokenCacheHelper(new InstanceData()), webUi);
		using (StandIn.SignInAs(webUi, "carol@example.com", "Carol"))
			await endpoint.SignInAsync();
		var account = new ApiClient(endpoint, endpoint);
		// The factory gets the handler that routes requests to the backend and updates the
		// account's quota.
		var kernel = new SemanticKernelFactory(new CustomUrlDelegatingHandler(endpoint, endpoint, account), null!, null!).Create();

		var vectors = await kernel.GetRequiredService<ITextEmbeddingGenerationService>(InternalLanguageModel.SmallEmbeddingModel1.AsString(EnumFormat.EnumMemberValue))
			.GenerateEmbeddingsAsync(["the cat sat on the mat", "a cat sat on the mat", "stock prices fell sharply"]);
		// Dot product of two embeddings: the two cat sentences must score above 0.7 and the
		// stock-price sentence below 0.3.
		float Dot(int A, int B) => vectors[A].Span.ToArray().Zip(vectors[B].Span.ToArray(), (x, y) => x * y).Sum();
		Assert.Equal(256, vectors[0].Length);
		Assert.True(Dot(0, 1) > 0.7f && Dot(0, 2) < 0.3f);
		// The credits used by the embeddings become the baseline that the transcription must then
		// raise.
		var used = account.Quota.Used;
		Assert.True(used > 0);

		var url = await kernel.GetRequiredService<ITextToImageService>(InternalTextToImageModel.DallE3.AsString(EnumFormat.EnumMemberValue)).GenerateImageAsync("a red fox", 1024, 1024);
		Assert.EndsWith(".png", new Uri(url).AbsolutePath);
		// The returned URL is downloaded and decoded, so the test checks a real 1024 by 1024
		// picture and not just the address.
		using var png = SixLabors.ImageSharp.Image.Load(await new HttpClient().GetByteArrayAsync(url));
		Assert.Equal((1024, 1024), (png.Width, png.Height));

		// This is a 44-byte RIFF/WAVE header followed by 32000 zero bytes of mono 16-bit PCM at
		// 8000 Hz. At 16000 bytes per second the clip lasts 32000 / 16000 = 2.0 seconds, the
		// figure the transcript must contain.
		var wav = new byte[44 + 32000];
		Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0); BitConverter.GetBytes(wav.Length - 8).CopyTo(wav, 4);
		Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wav, 8); BitConverter.GetBytes(16).CopyTo(wav, 16);
		BitConverter.GetBytes((short)1).CopyTo(wav, 20); BitConverter.GetBytes((short)1).CopyTo(wav, 22);
		BitConverter.GetBytes(8000).CopyTo(wav, 24); BitConverter.GetBytes(16000).CopyTo(wav, 28);
		BitConverter.GetBytes((short)2).CopyTo(wav, 32); BitConverter.GetBytes((short)16).CopyTo(wav, 34);
		Encoding.ASCII.GetBytes("data").CopyTo(wav, 36); BitConverter.GetBytes(32000).CopyTo(wav, 40);
		var transcript = await kernel.GetRequiredService<IAudioToTextService>(InternalAudioToTextModel.Whisper1.AsString(EnumFormat.EnumMemberValue))
			.GetTextContentAsync(new AudioContent(wav, "audio/wav"), new OpenAIAudioToTextExecutionSettings("clip.wav") { ResponseFormat = "verbose_json" });
		Assert.Contains("2.0 seconds", transcript.Text);
		Assert.True(account.Quota.Used > used);
	}
}
