/*
 * Keeps a chat room's stored summary and name current by sending chat text to the semantic
 * kernel's summary and title functions and writing the results through the realm wrapper.
 * UpdateSummaryAsync summarizes the last ten messages, merges that with any earlier summary, then
 * requests a title while the room is unnamed or "New chat". UpdateTitleAsync builds a summary
 * first if none exists. Separate busy flags make repeat calls return at once and stop the two
 * methods from recursing into each other.
 */
using Anotar.NLog;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.ChatCompletion;
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using Realms;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Gui.Wrappers
{
	public partial class ChatRoomWrapper : IDisposable, INotifyPropertyChanged
	{
		public async Task UpdateSummaryAsync(CancellationToken? cancellationToken = null)
		{
			if (_isUpdatingSummary)
				return;

			_isUpdatingSummary = true;
			try
			{
				var message = $"updating chat room summary: ChatRoom.Id='{ChatRoom.Id}'";
				LogTo.Info(message);

				var text = GetChatAsString(WithTimestamps: false, WithEvents: true, MaxMessages: 10);
				var summaryResult = await _semanticKernel.InvokeAsync(_lvl1SummaryExtractor, new() {
					{ "input", text }
				});
				var newSummary = CleanUpSummary(summaryResult.ToString());
				if (string.IsNullOrEmpty(ChatRoom.Summary) == false)
				{
					// The earlier summary and the fresh one are merged in a second pass, so the
					// stored summary carries context beyond the last ten messages.
					text = $"{ChatRoom.Summary}\n{newSummary}";
					summaryResult = await _semanticKernel.InvokeAsync(_lvl2SummaryExtractor, new() {
						{ "input", text }
					});
					newSummary = CleanUpSummary(summaryResult.ToString());
				}

				var oldSummary = string.IsNullOrEmpty(ChatRoom.Summary) ? "empty" : ChatRoom.Summary;
				_realmWrapper.Write(rlm => {
					ChatRoom.Summary = newSummary;
				});

				message = $"chat room summary updated: ChatRoom.Id='{ChatRoom.Id}'\noldSummary:\n{oldSummary}\nnewSummary:\n{newSummary}";
				LogTo.Trace(message);

				if (string.IsNullOrEmpty(ChatRoom.Name) || ChatRoom.Name == "New chat")
				{
					await UpdateTitleAsync();
				}
			}
			finally
			{
				// Reset in finally so a failed kernel call does not block every later update.
				_isUpdatingSummary = false;
			}
		}

		public async Task UpdateTitleAsync(CancellationToken? cancellationToken = null)
		{
			if (_isUpdatingTitle)
				return;

			_isUpdatingTitle = true;
			try
			{
				var message = $"updating chat room name: ChatRoom.Id='{ChatRoom.Id}'";
				LogTo.Info(message);

				if (string.IsNullOrEmpty(ChatRoom.Summary))
				{
					// When called from UpdateSummaryAsync, that call returns at once because its
					// flag is still set.
					await UpdateSummaryAsync();
				}

				var newTitleResult = await _semanticKernel.InvokeAsync(_titleExtractor, new() {
					{ "input", ChatRoom.Summary },
				});
				// For example, the reply 'Title: "Weekly plan."' becomes Weekly plan.
				var newName = newTitleResult.ToString().Trim().FirstLine().Replace("Title: ", "").Replace("Topic: ", "").Trim().Trim('"').TrimEnd('.');

				var oldName = ChatRoom.Name;
				_realmWrapper.Write(rlm => {
					ChatRoom.Name = newName;
				});
				message = $"chat room name updated: ChatRoom.Id='{ChatRoom.Id}', oldName='{oldName}', newName='{newName}'";
				LogTo.Trace(message);
			}
			finally
			{
				_isUpdatingTitle = false;
			}
		}
	}
}
