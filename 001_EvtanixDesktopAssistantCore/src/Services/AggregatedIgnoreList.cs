/*
 * Combines two ignore-rule lists, one fed by .gitignore files and one by a second ignore file.
 * Each list is created on first use. Rules accumulate across AddRulesFromDirectory calls, and
 * IsIgnored reports a path when either list matches it.
 */
using System.IO;
using MAB.DotIgnore;

namespace Evtanix.DesktopAssistant.Core.Services;

public class AggregatedIgnoreList {
    IgnoreList? _gitIgnoreList;
    IgnoreList? _brainSoupIgnoreList;

    /// <summary>
    /// A list that was never created stays null in the copy.
    /// </summary>
    public AggregatedIgnoreList Clone() => new() { _gitIgnoreList = _gitIgnoreList?.Clone(), _brainSoupIgnoreList = _brainSoupIgnoreList?.Clone() };

    /// <summary>
    /// Returns true if either file's rules were added. It returns false for a missing directory or
    /// when neither file exists.
    /// </summary>
    public bool AddRulesFromDirectory(string Path) {
        if (!Directory.Exists(Path))
            return false;

        var bAdded = false;

        try {
            var ignoreFile = System.IO.Path.Combine(Path, ".gitignore");
            if (File.Exists(ignoreFile)) {
                _gitIgnoreList ??= new IgnoreList();
                _gitIgnoreList.AddRules(ignoreFile, MatchFlags.PATHNAME);
                bAdded = true;
            }
        }
        catch {}

        try {
            var ignoreFile = System.IO.Path.Combine(Path, ".BrainSoupIgnore");
            if (File.Exists(ignoreFile)) {
                _brainSoupIgnoreList ??= new IgnoreList();
                _brainSoupIgnoreList.AddRules(ignoreFile, MatchFlags.PATHNAME);
                bAdded = true;
            }
        }
        catch {}

        return bAdded;
    }

    /// <summary>
    /// A list that was never created counts as ignoring nothing.
    /// </summary>
    public bool IsIgnored(string Path, bool IsDirectory) => (_gitIgnoreList?.IsIgnored(Path, IsDirectory) ?? false) || (_brainSoupIgnoreList?.IsIgnored(Path,IsDirectory) ?? false);
}
