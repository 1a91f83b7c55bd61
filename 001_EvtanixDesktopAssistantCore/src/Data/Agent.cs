/*
 * Holds a Realm-stored agent record with a generated ObjectId key and a local creation time, plus
 * a name, role, persona, model string, sampling settings, capability flags and string sets. JSON
 * output skips the key, creation time, archive and typing flags and the chat room backlink. Realm
 * fills ChatRooms with the rooms whose Agents list holds this agent.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using EnumsNET;
using MongoDB.Bson;
using Newtonsoft.Json;
using Evtanix.DesktopAssistant.Core.Json;
using Realms;

namespace Evtanix.DesktopAssistant.Core.Data
{
	[MapTo("DA_Agent")]
	public partial class Agent : IRealmObject
	{
		[JsonIgnore]
		[PrimaryKey]
		[MapTo("_id")]
		public ObjectId Id { get; set; } = ObjectId.GenerateNewId();

		[JsonIgnore]
		public DateTimeOffset Creation { get; set; } = DateTimeOffset.Now;

		[JsonIgnore]
		public bool IsArchived { get; set; }

		public string Name { get; set; }

		public string CreatorName { get; set; }

		/// <summary>
		/// The nullable ObjectId goes through a custom converter when written to or read from JSON.
		/// </summary>
		[JsonConverter(typeof(Evtanix.DesktopAssistant.Core.Json.Converters.NullableObjectIdConverter))]
		public ObjectId? AvatarId { get; set; }

		[JsonIgnore]
		[Backlink("Agents")]
		public IQueryable<ChatRoom> ChatRooms { get; }

		/// <summary>
		/// The default is the EnumMember value of GPT_4_O_Mini, so the model is kept as a string.
		/// </summary>
		[JsonProperty]
		public string LanguageModelString { get; set; } = InternalChatLanguageModel.GPT_4_O_Mini.AsString(EnumFormat.EnumMemberValue);

		[JsonIgnore]
		public bool IsTyping { get; set; }

		public string Role { get; set; } = "";

		[JsonIgnore]
		public string DecoratedName
		{
			get
			{
				// Name "Ada" with Role "Writer" gives "Ada (Writer)"; a null or empty Role gives
				// Name alone.
				if(!string.IsNullOrEmpty(Role)) return $"{Name} ({Role})";
				return Name;
			}
		}

		public string Persona { get; set; } = "";

		public float MaxContextWindow { get; set; } = 1f;

		public float MaxResponseSize { get; set; } = 0.25f;

		public float Temperature { get; set; } = 0.7f;

		public float TopP { get; set; } = 0.9f;

		public float PresencePenalty { get; set; } = 0.4f;

		public float FrequencyPenalty { get; set; } = 0.3f;

		public bool HasSenseOfTime { get; set; }

		public bool HasSenseOfSelf { get; set; }

		public bool HasChatMemory { get; set; }

		public bool KnowsUser { get; set; }

		public bool CanSee { get; set; } = true;

		public bool CanHear { get; set; } = true;

		/// <summary>
		/// These get-only sets are managed by Realm, so change them by adding or removing entries.
		/// </summary>
		public ISet<string> ContextSubscriptions { get; }

		public ISet<string> AllowedDocumentPaths { get; }

		public ISet<string> AllowedTools { get; }
	}
}
