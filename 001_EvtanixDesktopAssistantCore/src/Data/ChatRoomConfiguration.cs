/*
 * Holds the per-chat-room settings as a Realm embedded object. The language is stored as a
 * three-letter ISO code behind a computed Language property that Realm ignores, and the agent's
 * reading and writing speeds are derived from one AgentSpeed value in the range 0 to 1. Most
 * setters opt out of woven change notification, while Language raises its own event.
 */
using Evtanix.DesktopAssistant.Core.Data;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using Realms;
using PropertyChanged;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Evtanix.DesktopAssistant.Core.Model;

namespace Evtanix.DesktopAssistant.Core.Data
{
    public partial class ChatRoomConfiguration : IEmbeddedObject
    {
        #region Settings

        [PropertyChanged.DoNotNotifyAttribute]
        public bool IsActiveInBackground { get; set; }

        /// <summary>
        /// JsonProperty makes Newtonsoft serialize this private code, since Language itself is
        /// excluded from JSON.
        /// </summary>
        [JsonProperty]
        [PropertyChanged.DoNotNotifyAttribute]
        private string LanguageIsoCode { get; set; } = "";

        [JsonIgnore]
        [Ignored]
        public Language Language
        {
            // Unknown or empty codes fall back to Language.Unspecified, so this getter never
            // yields null.
            get => Language.GetByThreeLetterIsoCode(LanguageIsoCode) ?? Language.Unspecified;

            set
            {
                // Setting the language it already maps to leaves the code unchanged and raises no
                // event.
                if (Equals(Language, value))
                    return;

                LanguageIsoCode = value.ThreeLetterIsoCode;
                RaisePropertyChanged(nameof(Language));
            }
        }

        [PropertyChanged.DoNotNotifyAttribute]
        public bool IsConfidential { get; set; }
        [PropertyChanged.DoNotNotifyAttribute]
        public bool AutoSummarize { get; set; } = true;
        [PropertyChanged.DoNotNotifyAttribute]
        public bool DelayAgentResponse { get; set; } = true;
        [PropertyChanged.DoNotNotifyAttribute]
        public bool DontDelayOneOnOne { get; set; } = true;

        #endregion

        public ISet<string> EventSubscriptions { get; }
        public ISet<string> ContextSubscriptions { get; }
        public ISet<string> AllowedDocumentPaths { get; }

        public ISet<string> AllowedTools { get; }

        [PropertyChanged.DoNotNotifyAttribute]
        public float AgentSpeed { get; set; } = 0.5f;
        /// <summary>
        /// Both speeds equal their Middle at AgentSpeed 0.5, e.g. 40 for reading and 20 for
        /// writing.
        /// </summary>
        public float AgentReadingSpeed => MapSpeed(AgentSpeed, 40);
        public float AgentWritingSpeed => MapSpeed(AgentSpeed, 20);

        [PropertyChanged.DoNotNotifyAttribute]
        public string SandboxedFileSystemPath { get; set; } = "";

        [PropertyChanged.DoNotNotifyAttribute]
        public int MaxDays { get; set; }
        [PropertyChanged.DoNotNotifyAttribute]
        public int MaxMessages { get; set; }

        private static float MapSpeed(float Value, float Middle)
        {
            // Rejecting 1 keeps the hyperbolic branch from dividing by zero. An out-of-range
            // AgentSpeed makes both derived speed properties throw when read.
            if (Value < 0f || Value >= 1f)
                throw new ArgumentException("value must be between 0 and 1, excluding 1");

            // Linear from 0 up to Middle, e.g. Middle 20 at 0.25 gives 10.
            if (Value <= 0.5)
                return Middle * 2 * Value;

            // Above 0.5 the speed grows hyperbolically without bound, going on from Middle at 0.5,
            // e.g. Middle 40 at 0.75 gives 80.
            return Middle / (2f * (1f - Value));
        }
    }
}
