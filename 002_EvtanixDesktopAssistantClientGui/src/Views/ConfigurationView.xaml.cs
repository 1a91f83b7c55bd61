/*
 * Code-behind for the settings page. Its folder buttons open data folders in Windows Explorer. Its
 * provider and model buttons find the clicked item from the button's DataContext and pass its name
 * to a ReactiveUI command on the ConfigurationViewModel. Loading the page refreshes that view
 * model, and unloading clears DataContext. Markdown links are opened in the default browser. Each
 * ReactiveCommand's Execute returns a cold observable, so the handlers call Subscribe to make the
 * command actually run.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using System;
using System.Linq;
using CommunityToolkit.WinUI.UI.Controls;
using Windows.System;
using Microsoft.UI.Xaml.Documents;
using Windows.UI.Popups;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using CommunityToolkit.Labs.WinUI;
using CommunityToolkit.WinUI;
using Evtanix.DesktopAssistant.Bond;
using ReactiveUI;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class ConfigurationView : Page
{
    public ConfigurationView()
    {
        InitializeComponent();
    }

    private void OpenDocumentsFolderButton_Click(object sender, RoutedEventArgs e)
    {
        // Starting explorer.exe with a folder path as its argument opens an Explorer window on
        // that folder.
        Process.Start("explorer.exe", AppUtils.GetDocumentsPath(true));
    }
    private void OpenContextFolderButton_Click(object sender, RoutedEventArgs e)
    {
        Process.Start("explorer.exe", AppUtils.GetContextPath(true));
    }
    private void OpenEventsFolderButton_Click(object sender, RoutedEventArgs e)
    {
        Process.Start("explorer.exe", AppUtils.GetEventsPath(true));
    }
    private void OpenToolsFolderButton_Click(object sender, RoutedEventArgs e)
    {
        Process.Start("explorer.exe", AppUtils.GetToolsPath(true));
    }
    private void OpenHooksFolderButton_Click(object sender, RoutedEventArgs e)
    {
        Process.Start("explorer.exe", AppUtils.GetHooksPath(true));
    }
    private void OpenAssetsFolderButton_Click(object sender, RoutedEventArgs e)
    {
        // Unlike the other folder buttons, this one calls its path helper with no argument.
        Process.Start("explorer.exe", AppUtils.GetAssetsPath());
    }
    private void OpenLogsFolderButton_Click(object sender, RoutedEventArgs e)
    {
        Process.Start("explorer.exe", AppUtils.GetLogsPath(true));
    }

    private void AddProvider_Click(object sender, RoutedEventArgs e)
    {
        ConfigurationViewModel viewModel = DataContext as ConfigurationViewModel;
        // The providers expander is opened before the command runs, and even when no view model is
        // attached.
        OpenAIProvidersExpander.IsExpanded = true;
        viewModel?.AddProviderCommand.Execute().Subscribe();
    }

    private void EditProvider_Click(object sender, RoutedEventArgs e)
    {
        ConfigurationViewModel viewModel = DataContext as ConfigurationViewModel;
        // In a templated list each button inherits the item it renders as its DataContext, which
        // is how the clicked provider is found.
        var provider = (sender as Button)?.DataContext as ExternalModelProvider;
        if (provider == null)
        {
            throw new InvalidOperationException("Failed to edit provider: provider not found");
        }

        // The provider is identified to the command by its Name alone.
        viewModel?.EditProviderCommand.Execute(provider.Name).Subscribe();
    }

    private void DeleteProvider_Click(object sender, RoutedEventArgs e)
    {
        ConfigurationViewModel viewModel = DataContext as ConfigurationViewModel;
        var provider = (sender as Button)?.DataContext as ExternalModelProvider;
        if (provider == null)
        {
            throw new InvalidOperationException("Failed to delete provider: provider not found");
        }

        viewModel?.DeleteProviderCommand.Execute(provider.Name).Subscribe();
    }

    private void AddModel_Click(object sender, RoutedEventArgs e)
    {
        ConfigurationViewModel viewModel = DataContext as ConfigurationViewModel;
        var provider = (sender as Button)?.DataContext as ExternalModelProvider;
        if (provider == null)
        {
            throw new InvalidOperationException("Failed to add model: provider not found");
        }
        
        // The model is added under the provider whose row holds the clicked button, passed by
        // name.
        viewModel?.AddModelCommand.Execute(provider.Name).Subscribe();
    }

    private void EditModel_Click(object sender, RoutedEventArgs e)
    {
        ConfigurationViewModel viewModel = DataContext as ConfigurationViewModel;
        var model = (sender as Button)?.DataContext as ExternalModel;
        if (model == null)
        {
            throw new InvalidOperationException("Failed to edit model: model not found");
        }

        // A model does not point back to its provider, so the provider is found by searching every
        // provider's Models. Contains compares by the collection's default equality.
        var provider = viewModel?.InstanceConfiguration.ExternalModelProviders
            .FirstOrDefault(p => p.Models.Contains(model));
        // This also throws when no view model is attached, because the null-conditional lookup
        // then yields null.
        if (provider == null)
        {
            throw new InvalidOperationException("Failed to edit model: provider not found");
        }

        // Here viewModel cannot be null, since a non-null provider came from it. The command gets
        // the pair (provider name, model name).
        viewModel.EditModelCommand.Execute((provider.Name, model.Name)).Subscribe();
    }

    private void DeleteModel_Click(object sender, RoutedEventArgs e)
    {
        ConfigurationViewModel viewModel = DataContext as ConfigurationViewModel;
        var model = (sender as Button)?.DataContext as ExternalModel;
        if (model == null)
        {
            throw new InvalidOperationException("Failed to delete model: model not found");
        }
        
        // Unlike edit, delete passes only the model's name, with no provider name.
        viewModel?.DeleteModelCommand.Execute(model.Name).Subscribe();
    }

    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
        ConfigurationViewModel viewModel = DataContext as ConfigurationViewModel;
        // This runs on every Loaded, so the view model is refreshed each time the page is shown
        // while it is attached.
        viewModel?.Refresh();
    }

    private async void MarkdownTextBlock_LinkClicked(object sender, LinkClickedEventArgs e)
    {
        // Only absolute URIs are launched. Relative or malformed links are ignored without
        // feedback.
        if (Uri.TryCreate(e.Link, UriKind.Absolute, out var uri))
        {
            if (uri != null) { await Windows.System.Launcher.LaunchUriAsync(uri); }
        }
    }

    private void Page_Unloaded(object sender, RoutedEventArgs e)
    {
        // This detaches the view model and its bindings. A view model must be assigned again
        // before the next Loaded, or Refresh is skipped.
        DataContext = null;
    }
}
