/*
 * Code-behind for a chat room configuration panel. On load it fills the language list from
 * Language.All, clicked markdown links open in the system launcher, and a folder picker writes the
 * chosen path into the view-model's sandboxed file system path.
 */
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Core.Model;
using System;
using Windows.Foundation.Collections;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class ChatRoomConfigurationControl : UserControl
{
	public ChatRoomConfigurationControl()
	{
		this.InitializeComponent();
	}

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		ChatRoomLanguage.ItemsSource = global::Evtanix.DesktopAssistant.Core.Model.Language.All;
	}

	private async void MarkdownTextBlock_LinkClicked(object sender, LinkClickedEventArgs e)
	{ 
		// Relative or malformed links fail TryCreate and are silently ignored.
		if (Uri.TryCreate(e.Link, UriKind.Absolute, out var uri) && uri != null)
			await Windows.System.Launcher.LaunchUriAsync(uri);
    }

    private async void SelectSandboxedFileSystemFolder_Click(object sender, RoutedEventArgs e)
    {
		var picker = new FolderPicker()
		{
			SuggestedStartLocation = PickerLocationId.Desktop
		};
		// A folder picker needs at least one filter entry, and "*" admits every type.
		picker.FileTypeFilter.Add("*");

        // Required for file dialogs to work
        var hwnd = WindowNative.GetWindowHandle(App.MainWindow);
        InitializeWithWindow.Initialize(picker, hwnd);

		var folder = await picker.PickSingleFolderAsync();
		// Null means the user cancelled, so the current path stays.
		if (folder == null)
			return;

		var vm = (ChatRoomConfigurationViewModel)DataContext;
		// If there is no view-model or path property, the chosen folder is dropped.
		if (vm?.ChatRoom_SandboxedFileSystemPath != null)
			vm.ChatRoom_SandboxedFileSystemPath.Value = folder.Path;
    }
}
