/*
 * Common base that gives every view model ReactiveObject change notification.
 */
using ReactiveUI;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public class ViewModelBase : ReactiveObject
{
}
