/*
 * Edits a User passed in through navigation. It exposes that user, a selectable list of avatar
 * ids, and commands to add an avatar from a file path, cancel or confirm. Cancel and Ok both
 * navigate back, with the result false or true. AddAvatar changes the passed User directly, so
 * that change remains on the object even if the user later cancels.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using DynamicData;
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Core.Data;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class UserEditorViewModel : ViewModelBase
{
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.UserEditorViewModel");

    private readonly INavigator _navigator;
    private readonly AvatarCollection _avatarCollection;

    public IUserAuthentication UserAuthentication { get; }

    [Reactive]
    public partial User User { get; set; }

    public ObservableCollection<ObjectId?> Avatars { get; } = new();

    public UserEditorViewModel(
        INavigator Navigator,
        IUserAuthentication UserAuthentication,
        AvatarCollection AvatarCollection,
        User User)
    {
        _navigator = Navigator;
        this.UserAuthentication = UserAuthentication;
        _avatarCollection = AvatarCollection;
        this.User = User;

        UpdateAvatars();

        AddAvatarCommand = ReactiveCommand.Create<string>(AddAvatar);
        CancelCommand = ReactiveCommand.CreateFromTask(CancelAsync);
        OkCommand = ReactiveCommand.CreateFromTask(OkAsync);
    }

    /// <summary>
    /// Rebuilds the list from the avatar collection and puts a null entry first. For example,
    /// stored ids a and b give the list null, a, b.
    /// </summary>
    private void UpdateAvatars()
    {
        Avatars.Clear();
        // Each id is cast to ObjectId? so it fits the nullable list; AddRange comes from
        // DynamicData.
        Avatars.AddRange(_avatarCollection.GetAvatarIds().Select(x => (ObjectId?)x));
        Avatars.Insert(0, null);
    }

    public ReactiveCommand<string, Unit> AddAvatarCommand { get; }

    public void AddAvatar(string Path)
    {
        AnotarLogger.Info($"user clicked on 'Add Avatar': Path='{Path}'");
        // A null result means no avatar was added, and then neither the list nor the user changes.
        var id = _avatarCollection.AddAvatar(Path);
        if (id.HasValue)
        {
            // Refreshing first puts the new id into Avatars before the user points at it, so a
            // selection bound to both can match.
            UpdateAvatars();
            User.AvatarId = id;
        }
    }

    public ReactiveCommand<Unit, Unit> CancelCommand { get; }

    public async Task CancelAsync()
    {
        AnotarLogger.Info("user clicked on 'Cancel'");
        await _navigator.NavigateBackWithResultAsync(this, data: false);
    }

    public ReactiveCommand<Unit, Unit> OkCommand { get; }

    public async Task OkAsync()
    {
        AnotarLogger.Info("user clicked on 'Ok'");
        await _navigator.NavigateBackWithResultAsync(this, data: true);
    }
}
