/*
 * Serves fixed help documents as context. It registers itself with the ContextAggregator on
 * construction and lists two subjects with descriptions. For a requested subject it returns the
 * text of the JSON file of that name in the context assets folder, or null if no such file exists.
 */
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Client.Services;
using System.Collections;
using System.IO;
using System.Text.Json;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Client.Services
{
	public class StaticContextProvider : IContextProvider
	{
		/// <summary>
		/// A new dictionary is built on each access, so changes a caller makes to it are not kept.
		/// </summary>
		public IDictionary<string, string> DESCRIPTIONS => new Dictionary<string, string>()
		{
			{"BrainSoup.Basics", "Key concepts about BrainSoup"},
			{"BrainSoup.Gui", "Knowledge of BrainSoup user interface"},
		};

		public StaticContextProvider(ContextAggregator ContextAggregator)
		{
			// register this context provider during construction
			ContextAggregator.Register(this);
		}

		public IEnumerable<string> Subjects => DESCRIPTIONS.Keys;
		public IDictionary<string, string> Descriptions => DESCRIPTIONS;

		public string? GetContext(string Subject, ObjectId? ChatRoomId = null)
		{
            var path = AppUtils.GetContextAssetsPath() + Subject + ".json";
            if (!File.Exists(path))
			{
                return null;
			}
            return File.ReadAllText(path);
		}
	}
}
