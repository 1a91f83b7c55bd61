// Small local replacement of Uno.Extensions.Navigation's message dialog (not available here):
// a ContentDialog with one button per DialogAction.
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace Uno.Extensions.Navigation
{
    internal static class MessageDialog
    {
        /// <summary>
        /// Only title, content, actions and the cancel index reach this dialog: the route,
        /// delayUserInput, defaultButtonIndex and cancellation arguments of ShowMessageDialogAsync
        /// are dropped in this stub, unlike Uno.Extensions, which applies the default button and
        /// the cancellation token to the dialog.
        /// </summary>
        public static async Task<TResult> ShowAsync<TResult>(INavigator navigator, string title, string content, DialogAction[] actions, int? cancelIndex)
        {
            var service = (navigator as Navigator)?.Service ?? throw new InvalidOperationException("Not a navigator of this navigation.");
            return await service.Queue.EnqueueAsync(async () =>
            {
                DialogAction chosen = null;
                var dialog = new ContentDialog { Title = title };
                var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right };
                foreach (var action in actions)
                {
                    var button = new Button { Content = action.Label, MinWidth = 80 };
                    button.Click += (_, _) => { chosen = action; dialog.Hide(); };
                    buttons.Children.Add(button);
                }
                var panel = new StackPanel { Spacing = 16 };
                if (content is not null) panel.Children.Add(new TextBlock { Text = content, TextWrapping = TextWrapping.Wrap });
                panel.Children.Add(buttons);
                dialog.Content = panel;
                var result = new TaskCompletionSource<Option<object>>();
                await service.RunDialogAsync(dialog, result);
                if (chosen is null && cancelIndex is int i && i >= 0 && i < actions.Length) chosen = actions[i];
                chosen?.Action?.Invoke();
                object value = chosen?.Id ?? chosen?.Label;
                return value is TResult typed ? typed : default;
            });
        }
    }
}
