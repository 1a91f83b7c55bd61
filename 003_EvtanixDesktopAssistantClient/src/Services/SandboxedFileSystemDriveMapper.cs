/*
 * Maps a configured drive letter to the active chat room's sandbox folder using the SUBST command.
 * MapAsync first removes the drive it mapped before. It then maps the drive from
 * InstanceConfiguration to the room's relocated folder or to its default folder under the sandbox
 * root. A one-slot semaphore serializes calls, so the unmap and map steps of overlapping calls do
 * not interleave. Disposing maps a null room, which only unmaps.
 */
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Helpers;
using ReactiveUI;
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class SandboxedFileSystemDriveMapper : IDisposable
    {
        private readonly SemaphoreSlim _semaphore = new(1, 1);

        private readonly InstanceConfiguration _instanceConfiguration;
        /// <summary>
        /// The drive letter taken to be mapped now. It starts as the configured drive, so the first
        /// call unmaps that letter even if this instance did not map it.
        /// </summary>
        private MappedDrive _previousDrive;

        public SandboxedFileSystemDriveMapper(InstanceConfiguration InstanceConfiguration)
        {
            _instanceConfiguration = InstanceConfiguration;
            _previousDrive = InstanceConfiguration.MappedDrive;
        }

        public async Task MapAsync(ChatRoom ChatRoom)
        {
            await _semaphore.WaitAsync();
            try
            {
                // The unmap result is not checked and _previousDrive is cleared either way, so a
                // failed unmap is not tried again.
                if (_previousDrive != MappedDrive.None)
                {
                    string driveName = _previousDrive.ToString();
                    string message = $"unmapping sandboxed file system drive: driveLetter='{driveName}'";
                    AnotarLogger.Debug($"{message}");
                    var unmountResult = await CommandLineHelper.ExecuteAsync("SUBST", Arguments: $"{driveName}: /D");
                    _previousDrive = MappedDrive.None;
                }

                // With a null room or a MappedDrive of None, the drive stays unmapped after the
                // step above.
                if (_instanceConfiguration.MappedDrive != MappedDrive.None && ChatRoom is not null)
                {
                    var driveLetter = _instanceConfiguration.MappedDrive.ToString();
                    // Uses the room's relocated folder when one is set; otherwise it uses the
                    // default per-room folder named by the room Id, created if missing.
                    var targetPath = !string.IsNullOrWhiteSpace(ChatRoom.Configuration.SandboxedFileSystemPath) ? ChatRoom.Configuration.SandboxedFileSystemPath : AppUtils.GetSandboxedFileSystemPath(ChatRoom.Id.ToString(), createIfNotExists: true);
                    string message = $"mapping sandboxed file system drive: driveLetter='{driveLetter}', targetPath='{targetPath}'";
                    AnotarLogger.Info($"{message}");
                    var mountResult = await CommandLineHelper.ExecuteAsync("SUBST", Arguments: $"{driveLetter}: \"{targetPath}\"");
                    // _previousDrive is set only when SUBST exits with 0, so the call after a
                    // failed map skips the unmap step.
                    if (mountResult.ExitCode != 0)
                    {
                        message = $"failed to map sandboxed file system drive: driveLetter='{driveLetter}', targetPath='{targetPath}'";
                        AnotarLogger.Error($"{message}");
                    }
                    else
                    {
                        _previousDrive = _instanceConfiguration.MappedDrive;
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        #region IDisposable

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The unmap is started but not awaited, so Dispose returns before SUBST
                    // completes.
                    _ = MapAsync(null);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The <see cref="NLog.Logger"/> instance to use for logging.
        /// </summary>
        private static Logger AnotarLogger = LogManager.GetLogger(typeof(SandboxedFileSystemDriveMapper).FullName);

        #endregion
    }
}
