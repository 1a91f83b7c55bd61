/*
 * Keeps the sandboxed file system root in step with chat rooms that have a relocated sandbox
 * folder. The constructor observes RealmWrapper.RelocatedChatRooms and each room's
 * SandboxedFileSystemPath. On any change it rebuilds _relocations from the rooms and then rewrites
 * the entries under the root, each named by a room Id. A relocated room gets a link to its folder,
 * and a link whose room is no longer relocated is replaced by a plain directory.
 */
using DynamicData;
using DynamicData.Binding;
using Evtanix.DesktopAssistant.Client.Helpers;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using ReactiveUI;
using Realms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using NLog;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class SandboxedFileSystem
    {
        private readonly RealmWrapper _realmWrapper;
        private readonly string _sandboxedFileSystemPath = AppUtils.GetSandboxedFileSystemPath(createIfNotExists: true);

        /// <summary>
        /// Maps a room Id string to an existing target folder. It is rebuilt from scratch on each
        /// update and then read by UpdateLinks.
        /// </summary>
        private Dictionary<string, string> _relocations { get; set; } = new();

        public SandboxedFileSystem(RealmWrapper RealmWrapper)
        {
            _realmWrapper = RealmWrapper;
            // For each collection value, SelectMany subscribes to its change set with AutoRefresh
            // on each room's path. Added or removed rooms and path edits therefore all trigger an
            // update, and a null collection yields one empty list.
            this.WhenAnyValue(x => x._realmWrapper.RelocatedChatRooms).ObserveOn(RxApp.MainThreadScheduler).SelectMany(chatRooms =>
            {
                return chatRooms?.ToObservableChangeSet<IRealmCollection<ChatRoom>, ChatRoom>().AutoRefresh(room => room.Configuration.SandboxedFileSystemPath).ToCollection() ?? Observable.Return(new List<ChatRoom>());
            }).Subscribe(_ =>
            {
                UpdateRelocations();
                UpdateLinks();
            });
        }

        private void Reset()
        {
            _relocations.Clear();
        }

        private void UpdateRelocations()
        {
            _relocations.Clear();

            if (_realmWrapper.RelocatedChatRooms is null)
            {
                // Realm database not initialized or populated yet
                return;
            }

            foreach (var chatRoom in _realmWrapper.RelocatedChatRooms)
            {
                // A room with a blank path, or with a folder that no longer exists, gets no entry,
                // so UpdateLinks removes its link.
                if (!string.IsNullOrWhiteSpace(chatRoom.Configuration.SandboxedFileSystemPath) && Directory.Exists(chatRoom.Configuration.SandboxedFileSystemPath))
                {
                    _relocations[chatRoom.Id.ToString()] = chatRoom.Configuration.SandboxedFileSystemPath;
                }
            }
        }

        private void UpdateLinks()
        {
            // Only directories with the ReparsePoint attribute count as existing links, so
            // ordinary room directories are never removed by the loop below.
            List<string> existingLinks = new DirectoryInfo(_sandboxedFileSystemPath).GetDirectories().Where(d => d.Attributes.HasFlag(FileAttributes.ReparsePoint)).Select(d => d.Name).ToList();
            List<string> requiredLinks = _relocations.Keys.Select(id => id.ToString()).ToList();

            // Existing link no longer required?
            foreach (var link in existingLinks)
            {
                // A link with no relocation is deleted and a real directory is created in its
                // place, so the room keeps a sandbox folder under the root.
                if (!requiredLinks.Contains(link))
                {
                    string message = $"removing sandboxed file system link: name='{link}'";
                    AnotarLogger.Debug($"{message}");
                    try
                    {
                        Directory.Delete(Path.Combine(_sandboxedFileSystemPath, link), recursive: true);
                    }
                    catch (Exception ex)
                    {
                        message = $"failed to remove sandboxed file system link: name='{link}', reason='{ex.Message}'";
                        AnotarLogger.Warn($"{message}");
                    }

                    try
                    {
                        // This runs even when the delete failed; CreateDirectory does nothing if a
                        // directory already exists at the path.
                        Directory.CreateDirectory(Path.Combine(_sandboxedFileSystemPath, link));
                    }
                    catch (Exception ex)
                    {
                        message = $"failed to recreate sandboxed file system directory: name='{link}', reason='{ex.Message}'";
                        AnotarLogger.Warn($"{message}");
                    }
                }
            }

            // Create required links
            foreach (var linkPair in _relocations)
            {
                string message = $"creating sandboxed file system link: name='{linkPair.Key}', target={linkPair.Value}";
                AnotarLogger.Debug($"{message}");
                try
                {
                    // Whatever is at the link name is deleted first, which may be an older link or
                    // an empty folder; a folder holding files is kept. Failures are logged and the
                    // link is still attempted, so one room cannot stop the others.
                    Directory.Delete(Path.Combine(_sandboxedFileSystemPath, linkPair.Key), recursive: false);
                }
                catch (Exception ex)
                {
                    message = $"failed to remove previous sandboxed file system directory: name='{linkPair.Key}', reason='{ex.Message}'";
                    AnotarLogger.Warn($"{message}");
                }
                try
                {
                    DirectoryHelper.CreateLink(Path.Combine(_sandboxedFileSystemPath, linkPair.Key), linkPair.Value);
                }
                catch (Exception ex)
                {
                    message = $"failed to create sandboxed file system link: name='{linkPair.Key}', reason='{ex.Message}'";
                    AnotarLogger.Warn($"{message}");
                }
            }
        }

        /// <summary>
        /// The <see cref="NLog.Logger"/> instance to use for logging.
        /// </summary>
        private static Logger AnotarLogger = LogManager.GetLogger(typeof(SandboxedFileSystem).FullName);
    }
}
