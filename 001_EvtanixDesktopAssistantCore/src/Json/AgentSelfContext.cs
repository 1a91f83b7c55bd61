/*
 * Copies an agent's model name, creator, creation time and capability flags into a flat set of
 * public fields, filled once in the constructor from the given agent.
 */
using System;
using Data = Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;

namespace Evtanix.DesktopAssistant.Core.Json
{
    public class AgentSelfContext
    {
        public string LanguageModel = string.Empty;
        /// <summary>
        /// The constructor never sets Platform, so it always keeps this field default.
        /// </summary>
        public string Platform = "BrainSoup";
        public string Creator = string.Empty;
        public DateTimeOffset Birthday;
        public bool HasSenseOfTime;
        public bool CanRememberPastChats;
        public bool CanSee;
        public bool CanHear;

        public AgentSelfContext(Data.Agent Agent)
        {
            LanguageModel = Agent.LanguageModelString;
            // Birthday comes from the agent's creation time passed through TruncateMilliseconds,
            // not from the raw value.
            Birthday = Agent.Creation.TruncateMilliseconds();
            Creator = Agent.CreatorName;
            HasSenseOfTime = Agent.HasSenseOfTime;
            CanRememberPastChats = Agent.HasChatMemory;
            CanSee = Agent.CanSee;
            CanHear = Agent.CanHear;
        }
    }
}
