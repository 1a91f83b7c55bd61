/*
 * Code-behind for a page with a navigation pane that holds a chat room list, a search box, and
 * user, subscription and log-out actions. Each handler reads the ChatViewModel from DataContext
 * and passes user actions on to its commands or its SelectedChatRoom property. The list's
 * multi-selection supplies the rooms for the archive, favorite and unfavorite commands, and it
 * decides which favorite items the context menu shows. Size handlers keep the room list's height
 * in step with the pane's other parts.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Core.Data;
using ReactiveUI;
using System;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class ChatView : Page {
    public ChatViewModel? ViewModel => DataContext as ChatViewModel;

    public ChatView() {
        InitializeComponent();
        AppTitle.Text = App.MainWindow?.Title;

        // Clearing the page background lets the window's system backdrop show through.
        if (App.MainWindow?.SystemBackdrop != null)
            Background = null;
    }

    private void NavView_ItemInvoked(NavigationView sender, NavigationViewItemInvokedEventArgs args) { }

    private void LogOut_Tapped(object sender, TappedRoutedEventArgs e) {
        var viewModel = DataContext as ChatViewModel;
        if (viewModel == null) return;

        // A ReactiveUI command's Execute returns a cold observable, so the command only runs once
        // Subscribe is called.
        viewModel.SignOutCommand.Execute().Subscribe();
    }

    private void User_Tapped(object sender, TappedRoutedEventArgs e) {
        var viewModel = DataContext as ChatViewModel;
        if (viewModel == null) return;

        viewModel.EditUserCommand.Execute().Subscribe();
    }

    private void ManageSubscription_Tapped(object sender, TappedRoutedEventArgs e) {
        // Returns without action when there is no view model or no manage URL, and otherwise opens
        // the URL without awaiting the launch.
        if ((DataContext as ChatViewModel)?.CustomerSubscription.ManageSubscriptionUrl is not { } stringUri) return;
        _ = Windows.System.Launcher.LaunchUriAsync(new Uri(stringUri));
    }

    private void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args) {
        // Only typing updates the query, so clearing the text in code, as the submit handler does,
        // starts no search.
        if (args.Reason != AutoSuggestionBoxTextChangeReason.UserInput) return;

        var viewModel = DataContext as ChatViewModel;
        viewModel!.SearchQuery = sender.Text;
    }

    private void AutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args) {
        var viewModel = DataContext as ChatViewModel;
        // A chosen suggestion takes priority, and pressing Enter without one falls back to the
        // first suggestion. With no suggestions nothing is opened, but the text is still cleared.
        var result = args.ChosenSuggestion as SearchResult ?? viewModel!.SearchSuggestions.FirstOrDefault();
        if (result is not null)
            viewModel!.NavigateToChatRoomCommand.Execute((result.ChatRoomId, result.MessageId)).Subscribe();
        sender.Text = string.Empty;
    }

    private void CtrlF_Invoked(KeyboardAccelerator sender, KeyboardAcceleratorInvokedEventArgs args) {
        AutoSuggestBox.Focus(FocusState.Programmatic);
        // Marking the shortcut handled stops it from being processed further.
        args.Handled = true;
    }

    private void Page_Loaded(object sender, RoutedEventArgs e) {
        if (ViewModel == null) return;

        // Selects the first room on load, or null when there are no rooms.
        var chatRoomWrapper = ViewModel.ChatRoomWrapperManager.ChatRooms.FirstOrDefault();
        ViewModel.SelectedChatRoom = chatRoomWrapper;
    }

    private void NavView_SizeChanged(object sender, SizeChangedEventArgs e) {
        // Reserves the header, search box and footer heights plus a fixed allowance of 75 with the
        // pane open or 67 with it closed. For example, 48 + 32 + 120 + 75 gives 275. A pane height
        // of 800 then gives the list 525, while a height of 400 gives 125, which is raised to 275.
        var minHeight = (int)(NavView.PaneHeader.ActualSize.Y
                              + NavView.AutoSuggestBox.ActualSize.Y
                              + NavView.PaneFooter.ActualSize.Y
                              + (NavView.IsPaneOpen ? 75 : 67));
        ChatRooms.Height = Math.Max(minHeight, e.NewSize.Height - minHeight);
    }

    private void Footer_SizeChanged(object sender, SizeChangedEventArgs e) {
        var minHeight = (int)(NavView.PaneHeader.ActualSize.Y
                              + NavView.AutoSuggestBox.ActualSize.Y
                              + NavView.PaneFooter.ActualSize.Y
                              + (NavView.IsPaneOpen ? 75 : 67));
        // Same formula, but the event belongs to the footer, so the pane's current height is used
        // instead of the event's size.
        ChatRooms.Height = Math.Max(minHeight, NavView.ActualSize.Y - minHeight);
    }

    private void ChatRooms_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        // Scrolls to the first newly selected room, including selections made in code.
        if (e.AddedItems.FirstOrDefault() is { } model)
            ChatRooms.ScrollIntoView(model);
    }

    private void ChatRoom_PointerPressed(object sender, PointerRoutedEventArgs e) {
        // A plain click selects just the clicked room, as on WinUI. Uno's extended selection first
        // unselects the shown room, and the view model answers that empty selection by selecting the
        // shown room again; selecting the clicked room before the list handles the click avoids it.
        if (e.KeyModifiers != Windows.System.VirtualKeyModifiers.None || !e.GetCurrentPoint(sender as UIElement).Properties.IsLeftButtonPressed) return;
        if ((sender as FrameworkElement)?.DataContext is ChatRoom chatRoom && ViewModel is { } viewModel)
            viewModel.SelectedChatRoom = chatRoom;
    }

    private void ChatRoom_RightTapped(object sender, RightTappedRoutedEventArgs e) {
        var chatRoom = (sender as FrameworkElement)?.DataContext as ChatRoom;

        // Right-clicking an unselected room makes it the selection so the menu acts on it.
        // Right-clicking inside an existing multi-selection keeps that selection.
        if (chatRoom != null && !ChatRooms.SelectedItems.Cast<ChatRoom>().Contains(chatRoom)) {
            var viewModel = DataContext as ChatViewModel;
            viewModel!.SelectedChatRoom = chatRoom;
        }
    }

    private void ArchiveChatRooms_Click(object sender, RoutedEventArgs e) {
        // ToList takes a snapshot, so later selection changes don't alter what the command
        // receives.
        var chatRooms = ChatRooms.SelectedItems.Cast<ChatRoom>().ToList();

        var viewModel = DataContext as ChatViewModel;
        viewModel!.ArchiveChatRoomsCommand.Execute(chatRooms).Subscribe();
    }

    private void FavoriteChatRooms_Click(object sender, RoutedEventArgs e) {
        var chatRooms = ChatRooms.SelectedItems.Cast<ChatRoom>().ToList();

        var viewModel = DataContext as ChatViewModel;
        viewModel!.FavoriteChatRoomsCommand.Execute(chatRooms).Subscribe();
    }

    private void UnfavoriteChatRooms_Click(object sender, RoutedEventArgs e) {
        var chatRooms = ChatRooms.SelectedItems.Cast<ChatRoom>().ToList();

        var viewModel = DataContext as ChatViewModel;
        viewModel!.UnfavoriteChatRoomsCommand.Execute(chatRooms).Subscribe();
    }

    private void ChatRoomsMenuFlyout_Opening(object sender, object e) {
        var menu = sender as MenuFlyout;

        if (menu is null) {
            return;
        }

        var chatRooms = ChatRooms.SelectedItems.Cast<ChatRoom>().ToList();

        // Menu items are looked up by their XAML Name.
        var favoriteMenu = menu.Items.OfType<MenuFlyoutItem>().First(x => x.Name == "FavoriteMenuItem");
        // Favorite is shown only if at least one selected room isn't a favorite, and unfavorite
        // only if at least one is. A mixed selection shows both, and an empty one hides both.
        favoriteMenu.Visibility = chatRooms.Where(x => !x.IsFavorite).Count() == 0 ? Visibility.Collapsed : Visibility.Visible;

        var unfavoriteMenu = menu.Items.OfType<MenuFlyoutItem>().First(x => x.Name == "UnfavoriteMenuItem");
        unfavoriteMenu.Visibility = chatRooms.Where(x => x.IsFavorite).Count() == 0 ? Visibility.Collapsed : Visibility.Visible;
    }
}
