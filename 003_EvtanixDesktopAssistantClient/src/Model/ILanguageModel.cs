using System.ComponentModel;

namespace Evtanix.DesktopAssistant.Client.Model;

public enum ModelProvider
{
	OpenAI,
	Mistral,
	Ollama,
	External,
}

/// <summary>
/// A chat model an agent can use: built in, from an Ollama server or from an external provider.
/// </summary>
public interface ILanguageModel
{
	string Name { get; }
	string ExternalName { get; }
	ModelProvider Provider { get; }
	int MaxTokens { get; }
	int MaxCompletionTokens { get; }
	IEnumerable<string>? StopSequences { get; }
	bool SupportsFunctionCall { get; }
	int ComputeTokenCount(string Text);
	long ComputeCredits(int PromptTokens, int CompletionTokens);
}

/// <summary>
/// A piece of background work with its progress (NaN while unknown).
/// </summary>
public interface IWorkload : INotifyPropertyChanged, IDisposable
{
	string Title { get; }
	string Status { get; }
	string Icon { get; }
	float Progress { get; }
	Task Task { get; }
	bool CanCancel { get; }
	void Cancel();
}
