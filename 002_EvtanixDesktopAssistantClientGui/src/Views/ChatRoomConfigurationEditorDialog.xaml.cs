/*
 * Code-behind for a content dialog editing a chat room configuration; its only logic opens links
 * clicked in markdown text.
 */
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Core.Model;
using System;
using Windows.Foundation.Collections;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class ChatRoomConfigurationEditorDialog : ContentDialog
{
    public ChatRoomConfigurationEditorDialog()
    {
        InitializeComponent();
    }

    private async void MarkdownTextBlock_LinkClicked(object sender, LinkClickedEventArgs e)
    {
        // Only absolute URIs reach the system launcher; other links do nothing.
        if (Uri.TryCreate(e.Link, UriKind.Absolute, out var uri) && uri != null)
            await Windows.System.Launcher.LaunchUriAsync(uri);
    }
}
