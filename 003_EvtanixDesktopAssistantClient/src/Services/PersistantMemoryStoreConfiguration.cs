/*
 * Carries a directory path and a WatchDirectory flag, both set by the constructor and changeable
 * through public setters.
 */
namespace Evtanix.DesktopAssistant.Client.Services
{
    public class PersistantMemoryStoreConfiguration
    {
        public string DirectoryPath { get; set; }
        public bool WatchDirectory { get; set; }

        public PersistantMemoryStoreConfiguration(string DirectoryPath, bool WatchDirectory)
        {
            this.DirectoryPath = DirectoryPath;
            this.WatchDirectory = WatchDirectory;
        }
    }
}
