/*
 * Puts any number of registered context providers behind one lookup. Providers are asked in
 * registration order and the first non-null context wins. Subjects and Descriptions are combined
 * across all providers and recomputed on every access.
 */
using NLog;
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.Services;

public class ContextAggregator
{
	private readonly List<IContextProvider> _contextProviders = new();

	private static readonly Logger AnotarLogger = LogManager.GetCurrentClassLogger();

	public IEnumerable<string> Subjects =>
		_contextProviders
			.SelectMany(provider => provider.Subjects)
			.Distinct()
			.OrderBy(s => s);

	/// <summary>
	/// When two providers describe the same subject, the later-registered one wins, unlike
	/// GetContext, where the earlier one answers.
	/// </summary>
	public IDictionary<string, string> Descriptions =>
		_contextProviders
			.SelectMany(provider => provider.Descriptions)
			.GroupBy(kvp => kvp.Key)
			.ToDictionary(x => x.Key, x => x.Last().Value);

	public ContextAggregator()
	{
		var methodMessage = "initializing context aggregator";
		AnotarLogger.Info(methodMessage);
	}

	public void Register(IContextProvider ContextProvider)
	{
		_contextProviders.Add(ContextProvider);
		var methodMessage = "registered context provider '{0}'";
		AnotarLogger.Info(methodMessage, ContextProvider.GetType().Name);
		methodMessage = "context subjects: {0}";
		AnotarLogger.Trace(methodMessage, string.Join(", ", ContextProvider.Subjects.Select(x => $"'{x}'")));
	}

	/// <summary>
	/// Removes only the first matching instance; Register does not reject duplicates, so a provider
	/// added twice stays registered once.
	/// </summary>
	public void Unregister(IContextProvider ContextProvider)
	{
		_contextProviders.Remove(ContextProvider);
		var methodMessage = "unregistered context provider {0}";
		AnotarLogger.Info(methodMessage, ContextProvider.GetType().Name);
	}

	public string? GetContext(string Subject, ObjectId? ChatRoomId = null)
	{
		foreach (var provider in _contextProviders)
		{
			var context = provider.GetContext(Subject, ChatRoomId);

			if (context is not null) return context;
		}

		return null;
	}

	public ContextCollection GetContextCollection(IEnumerable<string> Subjects, ObjectId? ChatRoomId = null)
	{
		ContextCollection contexts = new();

		foreach (var subject in Subjects)
		{
			var context = GetContext(subject, ChatRoomId);

			// Subjects with no context are left out; a subject repeated in Subjects makes Add
			// throw, because ContextCollection is a Dictionary.
			if (context is not null)
			{
				contexts.Add(subject, context);
			}
		}

		return contexts;
	}
}
