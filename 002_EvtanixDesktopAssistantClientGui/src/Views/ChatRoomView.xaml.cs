/*
 * Code-behind for the chat room page. It turns keyboard, click, drag and layout events into calls
 * on the ChatRoomViewModel held in DataContext, and does the purely visual work itself. Most
 * handlers first pattern-match DataContext to a view model with a non-null ChatRoomWrapper and
 * quietly return if that fails, so they do nothing once Page_Unloaded has cleared DataContext.
 * View-model commands are started as Execute(...).Subscribe(), since a ReactiveCommand's Execute
 * returns an observable that does nothing until it is subscribed.
 */
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using NLog;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Core.Data;
using System;
using System.Diagnostics;
using Windows.ApplicationModel.DataTransfer;
using Windows.System;
using Windows.UI.Core;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class ChatRoomView : Page
{
    /// <summary>
    /// One static logger for the class. It records layout-state traces and image-URL debug and
    /// warning lines.
    /// </summary>
    private static readonly Logger Log = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ChatRoomView");

    #region Constructors

    public ChatRoomView()
    {
        this.InitializeComponent(); // XAML-related method
    }

    #endregion Constructors


    #region Event handling

    /// <summary>
    /// Enter in the room-name box moves focus to the message input. Other keys go through to the
    /// TextBox as usual.
    /// </summary>
    private void ChatRoomName_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter)
        {
            Input.Focus(FocusState.Programmatic);
        }
    }

    private void Input_PreviewKeyDown(object sender, KeyRoutedEventArgs e) // NOTE: "PreviewKeyDown" is used as "KeyDown" didn't work when the input textbox contained multiline text
    {
        // The modifier state is read fresh on each key press. CoreVirtualKeyStates.Down is a flag,
        // so HasFlag also holds when the key is reported as both Down and Locked.
        bool shiftIsPressed = InputKeyboardSource.GetKeyStateForCurrentThread(VirtualKey.Shift).HasFlag(CoreVirtualKeyStates.Down);

        if (e.Key != VirtualKey.Enter || shiftIsPressed) // Shift+Enter inserts a new line
        {
            return;
        }

        // Marking the event handled before sending keeps Enter from also inserting a newline into
        // the input. Uno's TextBox inserts it all the same unless it is read-only for this key.
        e.Handled = true;
        Input.IsReadOnly = true;
        // Read-only is lifted again on the next dispatcher turn, after this key press has been
        // processed, so the box accepts the following keystroke.
        DispatcherQueue.TryEnqueue(() => Input.IsReadOnly = false);

        // Ctrl+Enter passes true to SendCommand and plain Enter passes false. What the flag
        // changes is decided by the view model.
        bool isControlPressed = InputKeyboardSource.GetKeyStateForCurrentThread(VirtualKey.Control).HasFlag(CoreVirtualKeyStates.Down);

        if (DataContext is ChatRoomViewModel chatRoomViewModel)
        {
            chatRoomViewModel.SendCommand.Execute(isControlPressed).Subscribe();
        }
    }

    private void CopyChatToClipboard_Click(object sender, RoutedEventArgs e)
    {
        if (this.DataContext is ChatRoomViewModel { ChatRoomWrapper: { } chatRoom } viewModel)
        {
            DataPackage data = new();
            // Copies the whole chat with timestamps and events. int.MaxValue for both caps makes
            // the copy as complete as those parameters allow.
            data.SetText(chatRoom.GetChatAsString(WithTimestamps: true, WithEvents: true, MaxMessages: int.MaxValue, MaxCharacters: int.MaxValue));

            Clipboard.SetContent(data);
        }
    }

    private void CopyMessageToClipboard_Click(object sender, RoutedEventArgs e)
    {
        // The button sits inside a message template, so its DataContext is the Message it belongs
        // to. Any other context makes the click do nothing.
        if ((sender as Button)?.DataContext is not Message message)
        {
            return;
        }

        DataPackage data = new();
        data.SetText(message.Text);

        Clipboard.SetContent(data);
    }

    // The message's menu is outside the view's name scope, where Uno resolves no ElementName binding.
    private void ToggleIsPinned_Click(object sender, RoutedEventArgs e) => RunOnMessage(sender, (DataContext as ChatRoomViewModel)?.ToggleIsPinnedCommand);
    private void DeleteMessage_Click(object sender, RoutedEventArgs e) => RunOnMessage(sender, (DataContext as ChatRoomViewModel)?.DeleteMessageCommand);
    private void DeleteThisAndAllSubsequentMessage_Click(object sender, RoutedEventArgs e) => RunOnMessage(sender, (DataContext as ChatRoomViewModel)?.DeleteThisAndAllSubsequentMessageCommand);

    /// <summary>
    /// Shared by the three message menu items. The item's DataContext supplies the Message and the
    /// page's view model supplies the command. If either one is missing, nothing runs.
    /// </summary>
    private static void RunOnMessage(object sender, ReactiveUI.ReactiveCommand<Message, System.Reactive.Unit>? command)
    {
        if ((sender as MenuFlyoutItem)?.DataContext is Message message)
            command?.Execute(message).Subscribe();
    }

    private void CopySummaryToClipboard_Click(object sender, RoutedEventArgs e)
    {
        if (this.DataContext is not ChatRoomViewModel { ChatRoomWrapper: { } chatRoom } viewModel)
        {
            return;
        }

        DataPackage data = new();
        data.SetText(chatRoom.ChatRoom.Summary);

        Clipboard.SetContent(data);
    }

    private void OpenDirectory_Click(object sender, RoutedEventArgs e)
    {
        if (this.DataContext is not ChatRoomViewModel { ChatRoomWrapper: { } chatRoom } viewModel)
        {
            return;
        }

        // A null, empty or whitespace configured sandbox path falls back to the wrapper's own
        // SandboxedFileSystemPath.
        string path = string.IsNullOrWhiteSpace(chatRoom.ChatRoom.Configuration.SandboxedFileSystemPath) ? chatRoom.SandboxedFileSystemPath : chatRoom.ChatRoom.Configuration.SandboxedFileSystemPath;
        Process.Start("explorer.exe", path);
    }

    private void OpenConsole_Click(object sender, RoutedEventArgs e)
    {
        if (this.DataContext is not ChatRoomViewModel { ChatRoomWrapper: { } chatRoom } viewModel)
        {
            return;
        }

        string path = string.IsNullOrWhiteSpace(chatRoom.ChatRoom.Configuration.SandboxedFileSystemPath) ? chatRoom.SandboxedFileSystemPath : chatRoom.ChatRoom.Configuration.SandboxedFileSystemPath;
        // Inside a PowerShell single-quoted string a quote is written twice, so a'b becomes cd
        // 'a''b'. A null path becomes an empty string, and -NoExit keeps the console open after
        // the cd.
        string escapedPath = (path ?? string.Empty).Replace("'", "''");
        Process.Start("powershell.exe", "-NoExit -Command \"cd '" + escapedPath + "'\"");
    }

    private void Chat_DragOver(object sender, DragEventArgs e)
    {
        // Both drag events on the chat grid are passed to FileExplorer, so a drop on the chat area
        // is handled as a drop on the file explorer.
        FileExplorer.OnDragOver(sender, e);
    }

    private void Chat_Drop(object sender, DragEventArgs e)
    {
        FileExplorer.OnDrop(sender, e);
    }

    private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Layout is forced first so that ActualWidth reflects the new size before the threshold is
        // compared.
        this.UpdateLayout();

        // Below 700 the Narrow state is chosen and from 700 up the Wide state, so 699.5 is narrow
        // and 700 is wide. The trace is written only when GoToState reports success.
        const double narrowThreshold = 700;
        if (this.ActualWidth < narrowThreshold)
        {
            if (VisualStateManager.GoToState(this, Narrow.Name, true))
            {
                Log.Trace("narrow GUI layout state applied");
            }
        }
        else
        {
            if (VisualStateManager.GoToState(this, Wide.Name, true))
            {
                Log.Trace("wide GUI layout state applied");
            }
        }
    }

    private async void MarkdownTextBlock_LinkClicked(object sender, LinkClickedEventArgs e)
    {
        // Only absolute URIs are launched, with the system's default handler for their scheme.
        // Relative or malformed links are ignored.
        if (!Uri.TryCreate(e.Link, UriKind.Absolute, out Uri? uri) || uri == null)
        {
            return;
        }

        await Windows.System.Launcher.LaunchUriAsync(uri);
    }

    private void MarkdownTextBlock_ImageResolving(object? sender, ImageResolvingEventArgs e)
    {
        string url = e.Url;

        try
        {
            if (url.StartsWith("./") ||
                url.StartsWith("file://./") ||
                url.StartsWith("./") ||
                url.StartsWith("sandbox:/"))
            {
                // Without a chat room there is no sandbox to resolve against, so the image is left
                // unset.
                if (DataContext is not ChatRoomViewModel { ChatRoomWrapper: { } chatRoom } roomViewModel)
                {
                    return;
                }

                // Backslashes become forward slashes to match the URI form, so C:\box becomes
                // C:/box.
                string path = chatRoom.SandboxedFileSystemPath.Replace('\\', '/');

                url = url.Replace("file://./", path);
                url = url.Replace("./", path);
                url = url.Replace("./", path);
                url = url.Replace("sandbox:/", path);
                Log.Debug("resolved image URL: '" + url + "'");
            }

            // new Uri throws on a string that is not an absolute URI. The catch then only logs a
            // warning and leaves e.Handled unset.
            e.Image = new BitmapImage(new Uri(url));
            e.Handled = true;
        }
        catch
        {
            Log.Warn("failed to resolve image URL: '" + url + "'");
        }
    }

    /// <summary>
    /// Focuses the message input and marks the accelerator as handled.
    /// </summary>
    private void CtrlT_Invoked(KeyboardAccelerator sender, KeyboardAcceleratorInvokedEventArgs args)
    {
        Input.Focus(FocusState.Programmatic);
        args.Handled = true;
    }

    private void CtrlP_Invoked(KeyboardAccelerator sender, KeyboardAcceleratorInvokedEventArgs args)
    {
        if (this.DataContext is not ChatRoomViewModel { ChatRoomWrapper: { } chatRoom } viewModel)
        {
            return;
        }

        // Toggles by the room's current IsActive: an active room is paused and an inactive one is
        // resumed. Without a chat room, args stays unhandled.
        if (chatRoom.ChatRoom.IsActive)
        {
            viewModel.PauseCommand.Execute().Subscribe();
        }
        else
        {
            viewModel.ResumeCommand.Execute().Subscribe();
        }

        args.Handled = true;
    }
    private void CtrlS_Invoked(KeyboardAccelerator sender, KeyboardAcceleratorInvokedEventArgs args)
    {
        if (this.DataContext is not ChatRoomViewModel { ChatRoomWrapper: { } chatRoom } viewModel)
        {
            return;
        }

        // Toggles voice recording by the recorder's IsRecording flag. Focus then returns to the
        // input in both cases.
        if (viewModel.SpeechToTextRecorder.IsRecording)
        {
            viewModel.StopVoiceRecordingCommand.Execute().Subscribe();
        }
        else
        {
            viewModel.StartVoiceRecordingCommand.Execute().Subscribe();
        }
        Input.Focus(FocusState.Programmatic);

        args.Handled = true;
    }

    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
        // On load, scrolls any already-selected message to the top edge of the list.
        if (Messages.SelectedItem != null)
        {
            Messages.ScrollIntoView(Messages.SelectedItem, ScrollIntoViewAlignment.Leading);
        }
    }

    private void Messages_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Scrolling applies only when exactly one item was added to the selection. Cleared
        // selections, or two or more added items, are ignored.
        if (e.AddedItems.Count != 1)
        {
            return; // Not applicable
        }

        // The same Id on the removed and the added item means the same message is still selected,
        // so no scroll is needed.
        if (e.RemovedItems.Count == 1 && (e.RemovedItems[0] as Message)!.Id == (e.AddedItems[0] as Message)!.Id)
        {
            return; // no need to scroll since the selection has not changed
        }

        if (Messages.SelectedItem != null)
        {
            Messages.ScrollIntoView(Messages.SelectedItem);
        }
    }

    private void Page_Unloaded(object sender, RoutedEventArgs e)
    {
        // Clearing DataContext on unload detaches the page from the view model. The handlers that
        // check DataContext then do nothing.
        this.DataContext = null;
    }

    #endregion Event handling
}
