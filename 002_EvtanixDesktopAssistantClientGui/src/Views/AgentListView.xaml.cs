using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Core.Data;
using ReactiveUI;
using System;
using System.Collections.Generic;
using Windows.Foundation.Collections;
using WinRT.Interop;
using Windows.Storage.Pickers;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class AgentListView : UserControl
{
	public AgentListView()
	{
		this.InitializeComponent();
	}

	// The row's menu is outside the view's name scope, where Uno resolves no ElementName binding.
	private void EditAgent_Click(object sender, RoutedEventArgs e) => RunOnAgent(sender, ((AgentListViewModel)DataContext).EditAgentCommand);
	private void CloneAgent_Click(object sender, RoutedEventArgs e) => RunOnAgent(sender, ((AgentListViewModel)DataContext).CloneAgentCommand);
	private void DeleteAgent_Click(object sender, RoutedEventArgs e) => RunOnAgent(sender, ((AgentListViewModel)DataContext).DeleteAgentCommand);

	private static void RunOnAgent(object sender, ReactiveCommand<Agent, System.Reactive.Unit> command)
	{
		if (((MenuFlyoutItem)sender).DataContext is AgentViewModel { Agent: { } agent })
			command.Execute(agent).Subscribe();
	}

	private async void ExportAgent_Click(object sender, RoutedEventArgs e)
	{
		// Get the agent from the clicked menu item
		var agent = ((AgentViewModel)((MenuFlyoutItem)sender).DataContext)?.Agent;
		// The Export menu item sits inside each row's template, so its DataContext is that row's
		// AgentViewModel; without an Agent there is nothing to export.
		if (agent == null)
			return;

		// Show the file save picker
		var picker = new FileSavePicker()
		{
			SuggestedStartLocation = PickerLocationId.DocumentsLibrary
		};
		picker.FileTypeChoices.Add("BrainSoup agent file", new List<string>() { ".bsa" });
		picker.SuggestedFileName = agent.Name;

		// Required for file dialogs to work
		var hwnd = WindowNative.GetWindowHandle(App.MainWindow);
		InitializeWithWindow.Initialize(picker, hwnd);

		// Prompt the user
		var file = await picker.PickSaveFileAsync();
		// A null file means the user cancelled the picker, so nothing is exported.
		if (file == null)
			return;

		// Tell the view-model to export the agent
		var vm = (AgentListViewModel)DataContext;
		// Execute returns a cold observable, so the command runs only once it is subscribed.
		vm.ExportAgentCommand.Execute(new AgentListViewModel.ExportParams
		{
			Agent = agent,
			Path = file.Path
		}).Subscribe();
	}

	private async void ImportAgent_Click(object sender, RoutedEventArgs e)
	{
		// Show the file open picker
		var picker = new FileOpenPicker()
		{
			SuggestedStartLocation = PickerLocationId.DocumentsLibrary
		};
		picker.FileTypeFilter.Add(".bsa");

		// Required for file dialogs to work
		var hwnd = WindowNative.GetWindowHandle(App.MainWindow);
		InitializeWithWindow.Initialize(picker, hwnd);

		// Prompt the user
		var file = await picker.PickSingleFileAsync();
		if (file == null)
			return;

		// Tell the view-model to start the import
		var vm = (AgentListViewModel)DataContext;
		vm.ImportAgentCommand.Execute(file.Path).Subscribe();
    }

	private async void Grid_DoubleTapped(object sender, DoubleTappedRoutedEventArgs e)
	{
		// Get the agent from the double-clicked previewer
		var agent = ((AgentViewModel)((Grid)sender).DataContext)?.Agent;
		// The same handler serves both the participant and non-participant lists, and the row's
		// DataContext says which agent to edit.
		if (agent == null)
			return;

		// Edit this agent
		var vm = (AgentListViewModel)DataContext;
		vm.EditAgentCommand.Execute(agent).Subscribe();
	}

	private void UserControl_Unloaded(object sender, RoutedEventArgs e)
	{
		// Clearing the DataContext on unload releases the view-model this view holds; any later
		// handler that casts DataContext would then get null.
		DataContext = null;
	}
}
