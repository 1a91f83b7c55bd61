// The settings page's jobs of a subscribed user, through ConfigurationViewModel as the chat page holds
// it: the settings that need a restart, and the local model runner's list from the model stand-in.
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client;
using Evtanix.DesktopAssistant.Client.Gui.Uno;
using Evtanix.DesktopAssistant.Core.Bond;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client.Services;
using Microsoft.Extensions.DependencyInjection;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Automation.Provider;
using Microsoft.UI.Xaml.Controls;

namespace Evtanix.DesktopAssistant.Gui.Tests;

/// <summary>
/// Each test signs a subscribed user in and disposes that sign-in through await using when it ends.
/// </summary>
[Collection("App")]
public class SettingsTests(AppFixture app)
{
    [Fact]
    public async Task Theme_transparency_and_log_level_each_ask_for_a_restart_and_are_saved_for_the_next_start()
    {
        var (signedIn, chat, _) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        var settings = chat.ConfigurationViewModel.InstanceConfiguration;
        var info = app.Services.GetRequiredService<InfoDisplayViewModel>();
        var (theme, transparent, level) = (settings.VisualTheme, settings.TransparentBackground, settings.LogLevel);
        var prompts = 0;
        // Counts each time the info bar opens with a Restart now action; requiring IsOpen true
        // ignores the changes that close it.
        System.ComponentModel.PropertyChangedEventHandler count = (_, e) => { if (e.PropertyName == nameof(info.IsOpen) && info.IsOpen && info.ActionText == "Restart now") prompts++; };
        info.PropertyChanged += count;
        try
        {
            foreach (var change in new Action[] { () => settings.VisualTheme = VisualTheme.Dark, () => settings.TransparentBackground = !transparent, () => settings.LogLevel = LogLevel.Debug })
            {
                // Read on the UI thread, where the handler also runs, so the wait below looks only
                // for a prompt raised by this change.
                var before = await app.OnUi(() => prompts);
                await app.OnUi(change);
                await app.Until(() => prompts > before, what: "the restart prompt");
                // Each prompt must carry this exact warning text and the Warning severity.
                Assert.Equal(("Changes will take effect after application restart.", InfoSeverity.Warning), await app.OnUi(() => (info.Message, info.Severity)));
            }
            // What the restart (and closing the window) saves is what the next start reads.
            await app.OnUi(() => typeof(App).GetMethod("SaveConfiguration", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Microsoft.UI.Xaml.Application.Current, null));
            // A new configuration object is read back from the file rather than the one in memory,
            // so the assertion checks what was written to disk.
            var saved = BondUtils.LoadOrCreate<InstanceConfiguration>(AppUtils.GetAppDataPath() + "BrainSoup.conf");
            Assert.Equal((VisualTheme.Dark, !transparent, LogLevel.Debug), (saved.VisualTheme, saved.TransparentBackground, saved.LogLevel));
        }
        finally
        {
            // The handler is removed and the three original values are restored even when an
            // assertion failed, so later tests in the collection start from the old settings.
            info.PropertyChanged -= count;
            await app.OnUi(() => { settings.VisualTheme = theme; settings.TransparentBackground = transparent; settings.LogLevel = level; });
        }
    }

    [Fact]
    public async Task Enabling_the_local_model_runner_lists_its_models_for_the_agents_and_disabling_it_removes_them()
    {
        var (signedIn, chat, _) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        var configuration = chat.ConfigurationViewModel;
        var models = app.Services.GetRequiredService<LanguageModelFactory>();
        // The previous URL is kept so the finally block can put it back.
        var url = configuration.InstanceConfiguration.OllamaServerUrl;
        try
        {
            await app.OnUi(() => configuration.InstanceConfiguration.OllamaServerUrl = "https://127.0.0.1:7443/ollama");
            await app.OnUi(() => configuration.EnableOllamaCommand.Execute().ToTask());
            // OllamaModels holds one name per line; splitting an empty string still yields one
            // empty entry, so NotEmpty alone would pass on an empty list, and the StartsWith check
            // below is what rules that out.
            var listed = (await app.OnUi(() => configuration.OllamaModels)).Split('\n');
            Assert.NotEmpty(listed);
            Assert.All(listed, name => Assert.StartsWith("ollama/", name));
            // The first listed name must be offered by the language model factory; the argument 2
            // is passed as it stands.
            Assert.Contains(listed[0], await app.OnUi(() => models.GetAvailableLanguageModelNames(2).ToList()));

            await app.OnUi(() => configuration.DisableOllamaCommand.Execute().ToTask());
            // Disabling must clear the list to an empty string and drop that name from the factory
            // again.
            Assert.Equal("", await app.OnUi(() => configuration.OllamaModels));
            Assert.DoesNotContain(listed[0], await app.OnUi(() => models.GetAvailableLanguageModelNames(2).ToList()));
        }
        finally
        {
            await app.OnUi(() => configuration.InstanceConfiguration.OllamaServerUrl = url);
        }
    }

    [Fact]
    public async Task The_settings_page_shows_model_providers_and_models_as_they_are_added_edited_and_deleted()
    {
        var (signedIn, chat, _) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        // Finds the Settings entry of the chat view's navigation menu by its content; Single fails
        // if there is none or more than one.
        var page = await app.OnUi(() => AppFixture.Descendants(app.ShellFrame.Content as ChatView).OfType<NavigationViewItem>().Single(i => Equals(i.Content, "Settings")));
        await app.OnUi(() => AppFixture.Click(page));
        var view = await app.Until(() => AppFixture.RegionFrame(app.ShellFrame.Content as ChatView, "MainFrame")?.Content as ConfigurationView, what: "the settings page");
        // Each Guid in N format is 32 hex digits and [..6] keeps the first six, giving names such
        // as p3fa91c that are unlikely to match anything already on the page.
        var (provider, model) = ("p" + Guid.NewGuid().ToString("N")[..6], "m" + Guid.NewGuid().ToString("N")[..6]);
        // Only text blocks laid out with a height count, so a collapsed row that still holds the
        // text does not count as shown.
        bool Shows(string text) => AppFixture.Descendants(view).OfType<TextBlock>().Any(t => t.Text == text && t.ActualHeight > 0);
        // Presses the button labelled label, of the row of item when one is given.
        Task Press(string label, object item = null) => app.OnUi(() => ((IInvokeProvider)new ButtonAutomationPeer(AppFixture.Descendants(view).OfType<Button>()
            .First(b => Equals(b.Content, label) && (item is null || b.DataContext == item)))).Invoke());

        await Press("Add provider");
        await app.Answer<ExternalModelProviderEditorViewModel>(vm => { vm.ExternalModelProviderName = provider; vm.ExternalModelProviderUrl = "http://127.0.0.1:9"; return vm.OkAsync(); });
        await app.Until(() => Shows(provider), what: "the provider shown");
        // The stored provider is the DataContext of its row, which is how Press finds that row's
        // Add model, Edit and Delete buttons.
        var stored = await app.OnUi(() => chat.ConfigurationViewModel.InstanceConfiguration.ExternalModelProviders.Single(p => p.Name == provider));
        await Press("Add model", stored);
        await app.Answer<ExternalModelEditorViewModel>(vm => { vm.ExternalModelName = model; vm.ExternalModelMaxTokens = 8; vm.ExternalModelMaxCompletionTokens = 8; return vm.OkAsync(); });
        await app.Until(() => Shows(model), what: "the model shown");
        await Press("Edit", stored);
        await app.Answer<ExternalModelProviderEditorViewModel>(vm => { vm.ExternalModelProviderName = provider + "x"; return vm.OkAsync(); });
        // The rename is checked on the same stored object, so both the new name must appear and
        // the old one must be gone.
        await app.Until(() => Shows(provider + "x") && !Shows(provider), what: "the renamed provider shown");
        // The model's Delete button is picked by the model object itself, the DataContext of its
        // row.
        await Press("Delete", stored.Models.Single());
        await app.Until(() => !Shows(model), what: "the model gone");
        await Press("Delete", stored);
        // The provider object is unchanged by the rename, so deleting it must remove the renamed
        // text from the page.
        await app.Until(() => !Shows(provider + "x"), what: "the provider gone");
    }
}
