/*
 * Holds the state of a single info message display behind IInfoDisplay. DisplayInformation
 * replaces title, message, severity and the optional action, then reopens the display. Action
 * closes it, logs the click and runs the stored callback.
 */
using Evtanix.DesktopAssistant.Client.Services;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class InfoDisplayViewModel : ViewModelBase, IInfoDisplay
{
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.InfoDisplayViewModel");
    /// <summary>
    /// Non-null only while HasAction is true; both are set together in DisplayInformation.
    /// </summary>
    private Action? _action;

    [Reactive] public partial bool IsOpen { get; private set; }
    [Reactive] public partial string Title { get; private set; }
    [Reactive] public partial string Message { get; private set; }
    [Reactive] public partial InfoSeverity Severity { get; private set; }

    [Reactive] public partial bool HasAction { get; private set; }
    [Reactive] public partial string ActionText { get; private set; }
    public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ActionCommand { get; }

    public InfoDisplayViewModel()
    {
        Title = "";
        Message = "";
        ActionText = "";

        // The command has no can-execute condition, so the HasAction check inside Action is the
        // guard.
        ActionCommand = ReactiveCommand.Create(Action);
    }

    public void Action()
    {
        // Closed before the check, so the display closes even when the exception below is thrown.
        IsOpen = false;

        string message = $"user clicked on '{ActionText}'";
        AnotarLogger.Info(message);

        if (!HasAction)
        {
            throw new Exception("Action is not set");
        }

        // Safe to dereference because DisplayInformation stores a callback only in the branch that
        // sets HasAction to true.
        _action!();
    }

    public void DisplayInformation(string Message, string Title = "", InfoSeverity Severity = InfoSeverity.Informational, string ActionText = "", Action? Action = default)
    {
        // Setting false before the final true makes IsOpen change even when a message is already
        // open, so bound views see it reopen.
        IsOpen = false;
        this.Title = Title;
        this.Message = Message;
        this.Severity = Severity;
        // Both label and callback are required; text without a callback, or a callback without
        // text, shows no action.
        if (!string.IsNullOrEmpty(ActionText) && Action is not null)
        {
            HasAction = true;
            this.ActionText = ActionText;
            _action = Action;
        }
        else
        {
            HasAction = false;
            this.ActionText = "";
            _action = null;
        }

        IsOpen = true;

        string message = $"information displayed: Title='{Title}', Message='{Message}', Severity='{Severity}'";
        AnotarLogger.Debug(message);
    }
}
