/*
 * Shows avatars from a bindable collection, tracks the selected avatar and a user name, and lets
 * the user pick a .png, .jpg or .jpeg image from disk. Each CLR property setter writes its
 * dependency property and then raises PropertyChanged, so bindings that go through the DataContext
 * set in the constructor see the change. The add button opens a file picker owned by the main
 * window and passes the chosen file's path to AddAvatarCommand, which decides what to do with it.
 */
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Windows.Storage;
using Windows.Storage.Pickers;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using WinRT.Interop;
using MegaSearchUserControl = Microsoft.UI.Xaml.Controls.UserControl;


namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Controls;

public sealed partial class AvatarSelector : MegaSearchUserControl, INotifyPropertyChanged
{
    public AvatarSelector()
    {
        InitializeComponent();
        // Pointing Root at this control lets the XAML bind directly to AvatarSource,
        // SelectedAvatar, UserName and AddAvatarCommand instead of whatever DataContext the host
        // page supplies.
        Root.DataContext = this;
        // The flyout's list is not under Root, so it is pointed at this control too.
        AvatarList.DataContext = this;
    }

    public IEnumerable AvatarSource
    {
        get => (IEnumerable)GetValue(AvatarSourceProperty);
        set
        {
            SetValue(AvatarSourceProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The default list is created once at registration, so every instance without its own source
    /// starts from that same empty list object.
    /// </summary>
    public static readonly DependencyProperty AvatarSourceProperty =
        DependencyProperty.Register(nameof(AvatarSource), typeof(IEnumerable), typeof(AvatarSelector), new PropertyMetadata(new List<object>()));

    public object SelectedAvatar
    {
        get => GetValue(SelectedAvatarProperty);
        set
        {
            SetValue(SelectedAvatarProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The default is a plain object rather than null.
    /// </summary>
    public static readonly DependencyProperty SelectedAvatarProperty =
        DependencyProperty.Register(nameof(SelectedAvatar), typeof(object), typeof(AvatarSelector), new PropertyMetadata(new object()));

    public ICommand AddAvatarCommand
    {
        get => (ICommand)GetValue(AddAvatarCommandProperty);
        set
        {
            SetValue(AddAvatarCommandProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// No metadata is given, so the default is null and the add button does nothing until a command
    /// is bound.
    /// </summary>
    public static readonly DependencyProperty AddAvatarCommandProperty =
        DependencyProperty.Register(nameof(AddAvatarCommand), typeof(ICommand), typeof(AvatarSelector), null);

    public string UserName
    {
        get => (string)GetValue(UserNameProperty);
        set
        {
            SetValue(UserNameProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly DependencyProperty UserNameProperty =
        DependencyProperty.Register(nameof(UserName), typeof(string), typeof(AvatarSelector), new PropertyMetadata(string.Empty));

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name, for example "UserName" when called
    /// from that setter.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private async void AddAvatarButton_Click(object sender, RoutedEventArgs e)
    {
        // Show a file picker for images
        var picker = new FileOpenPicker();
        picker.SuggestedStartLocation = PickerLocationId.PicturesLibrary;
        picker.FileTypeFilter.Add(".png");
        picker.FileTypeFilter.Add(".jpg");
        picker.FileTypeFilter.Add(".jpeg");

        // When running on win32, IFileOpenDialog.Show needs to be provided an owner HWND. We use the main window for this, for any other uses across the application we use this pattern.
        var mainWindow = App.MainWindow;
        var hwnd = WindowNative.GetWindowHandle(mainWindow);
        InitializeWithWindow.Initialize(picker, hwnd);

        var file = await picker.PickSingleFileAsync();
        // The picker returns null when the user cancels, so nothing is added then.
        if (file != null)
        {
            // Only the path string is handed on, not the StorageFile itself.
            AddAvatarCommand?.Execute(file.Path);
        }
    }
}
