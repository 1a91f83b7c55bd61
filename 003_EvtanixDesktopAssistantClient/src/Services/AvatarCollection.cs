/*
 * Keeps avatar images as files in the avatars folder, each named by an ObjectId string with no
 * extension. GetAvatarIds lists that folder and turns the file names that pass
 * RealmHelper.IsValidObjectId into ids, while AddAvatar checks an image and copies it in under a
 * new id. Failures are shown through the optional info display and logged; AddAvatar returns null
 * for them instead of throwing.
 */
using MongoDB.Bson;
using NLog;
using Evtanix.DesktopAssistant.Core.Helpers;
using System.Collections.Generic;
using SixLabors.ImageSharp;
using System.IO;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class AvatarCollection
    {
        private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.AvatarCollection");


        private readonly IInfoDisplay _infoDisplay;


        public AvatarCollection(IInfoDisplay InfoDisplay)
        {
            _infoDisplay = InfoDisplay;
        }

        public IEnumerable<ObjectId> GetAvatarIds()
        {
            // Deferred query: the folder is listed only when the result is enumerated, and files
            // with any other name are skipped.
            return Directory.EnumerateFiles(AppUtils.GetAvatarsPath(true), "*", SearchOption.TopDirectoryOnly)
                .Select(x => Path.GetFileName(x))
                .Where(x => RealmHelper.IsValidObjectId(x))
                .Select(x => new ObjectId(x));
        }

        public ObjectId? AddAvatar(string Path)
        {
            // A missing file is reported and gives null before any image decoding is tried.
            if (!File.Exists(Path))
            {
                _infoDisplay?.DisplayInformation("The image could not be found.", "Invalid image:", InfoSeverity.Error);
                return null;
            }

            try
            {
                using (Image image = Image.Load(Path))
                {
                    // Accepts only square images no wider than 1024 pixels: 1024 x 1024 and 512 x
                    // 512 pass, while 1025 x 1025 and 800 x 600 are rejected.
                    if (image.Width != image.Height || image.Width > 1024)
                    {
                        _infoDisplay?.DisplayInformation("The image must be a square of 1024 x 1024 pixels or less.", "Invalid image:", InfoSeverity.Error);
                        return null;
                    }

                    ObjectId Id = ObjectId.GenerateNewId();
                    string AvatarPath = AppUtils.GetAvatarsPath(true) + Id.ToString();
                    // Copies the original file bytes without re-encoding them, under a freshly
                    // generated id.
                    File.Copy(Path, AvatarPath);

                    _infoDisplay?.DisplayInformation("The image was successfully added to the avatars list.", "Avatars added:", InfoSeverity.Success);

                    string message = "new avatar added: Id={0}, Path={1}";
                    AnotarLogger.Info(message, Id, AvatarPath);

                    return Id;
                }
            }
            catch
            {
                // Every exception lands here, including decode errors and failures in File.Copy,
                // and each is shown as a load failure and returns null.
                _infoDisplay?.DisplayInformation("The image could not be loaded.", "Invalid image:", InfoSeverity.Error);
                string message = "failed to load avatar image: Path={0}";
                AnotarLogger.Error(message, Path);
                return null;
            }
        }
    }
}
