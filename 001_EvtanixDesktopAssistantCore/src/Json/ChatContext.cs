/*
 * Builds a snapshot of a chat room for one user: start time, language, subject, summary and
 * participant names. Optional parts are left null when they carry nothing useful.
 */
using System;
using System.Collections.Generic;
using Data = Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;

namespace Evtanix.DesktopAssistant.Core.Json
{
    public class ChatContext
    {
        public DateTimeOffset StartTime;
        public string Language;
        public string Subject;
        public string Summary;
        public IList<string> Participants = new List<string>();

        public ChatContext(Data.ChatRoom ChatRoom, Data.User CurrentUser)
        {
            StartTime = ChatRoom.Creation.TruncateMilliseconds();
            // An unspecified language gives null rather than the placeholder's English name.
            Language = ChatRoom.Configuration.Language.IsUnspecified ? null : ChatRoom.Configuration.Language.EnglishName;
            // A room still holding the default new-chat name counts as having no subject.
            Subject = (ChatRoom.Name != Constants.NEW_CHATROOM_NAME) ? ChatRoom.Name : null;
            // The summary is kept only when auto-summarize is on and the stored summary is
            // non-empty.
            Summary = (ChatRoom.Configuration.AutoSummarize && !string.IsNullOrEmpty(ChatRoom.Summary)) ? ChatRoom.Summary : null;
            // The current user comes first, followed by every agent in the room's order.
            Participants.Add(CurrentUser.DecoratedName);
            foreach (var p in ChatRoom.Agents)
            {
                Participants.Add(p.DecoratedName);
            }
        }
    }
}
