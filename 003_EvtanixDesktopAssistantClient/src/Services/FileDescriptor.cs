/*
 * Finds the stored summary for a file. The path is rewritten into the relative form
 * DocumentRepository expects, the repository supplies the file's hash, and the Media record keyed
 * by that hash provides its first summary. Each missing step returns null.
 */
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Services;
using System.IO;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Services {
    public class FileDescriptor : IFileDescriptor {

        private readonly DocumentRepository _documentRepository;
        private readonly RealmWrapper _realmWrapper;

        public FileDescriptor(
            DocumentRepository DocumentRepository,
            RealmWrapper RealmWrapper) {
            _documentRepository = DocumentRepository;
            _realmWrapper = RealmWrapper;
        }

        public string GetDescription(string FilePath) {
            // Separators are unified first so that the folder-path replacements below can match.
            FilePath = FilePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            string documentsPath = AppUtils.GetDocumentsPath();
            // String.Replace changes every occurrence of the documents path, not just a leading
            // one.
            FilePath = FilePath.Replace(documentsPath, $"{Path.DirectorySeparatorChar}");
            FilePath = FilePath.Replace(AppUtils.GetAppDataPath().Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar), $"{Path.DirectorySeparatorChar}");
            // Only the first matching file is used; its hash is the key for the Media lookup.
            string fileHash = _documentRepository.GetAllFiles(FilePath, IncludeSystem: true, IncludeHidden: true).FirstOrDefault()?.Hash;
            if (fileHash is null) {
                return null;
            }
            var realm = _realmWrapper.GetTransientInstance();
            var document = realm.Find<Core.Data.Media>(fileHash);
            if (document == null) {
                return null;
            }
            // Null when the record has no summaries.
            return document.Summaries.FirstOrDefault();
        }
    }
}
