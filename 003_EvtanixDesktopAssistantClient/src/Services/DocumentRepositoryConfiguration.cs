/*
 * Plain settings holders for document repositories: a list of repository definitions plus the
 * memory generation and memory store paths. All three are set by the constructor and can be
 * replaced later.
 */
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class DocumentRepositoryConfiguration
    {
        public List<RepositoryDefition> Repositories { get; set; }
        public string MemoryGenerationPath { get; set; }
        public string MemoryStorePath { get; set; }

        public DocumentRepositoryConfiguration(
            List<RepositoryDefition> Repositories,
            string MemoryGenerationPath,
            string MemoryStorePath)
        {
            this.Repositories = Repositories;
            this.MemoryGenerationPath = MemoryGenerationPath;
            this.MemoryStorePath = MemoryStorePath;
        }
    }

    /// <summary>
    /// Immutable after construction. IsHidden and IsSystem default to false when those arguments
    /// are omitted.
    /// </summary>
    public class RepositoryDefition
    {
        public string Name { get; }
        public string Path { get; }
        public bool IsHidden { get; }
        public bool IsSystem { get; }

        public RepositoryDefition(
            string Name,
            string Path,
            bool IsHidden = false,
            bool IsSystem = false)
        {
            this.Name = Name;
            this.Path = Path;
            this.IsHidden = IsHidden;
            this.IsSystem = IsSystem;
        }
    }
}
