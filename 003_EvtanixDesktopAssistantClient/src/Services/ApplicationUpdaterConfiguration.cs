/*
 * Holds four read-only strings for an application updater, set once in the constructor and never
 * changed afterwards.
 */
namespace Evtanix.DesktopAssistant.Client.Services;

public class ApplicationUpdaterConfiguration
{
    public string ApplicationName { get; }
    public string CurrentVersion { get; }
    public string VersionUrl { get; }
    public string UpdateUrl { get; }

    public ApplicationUpdaterConfiguration(string ApplicationName, string CurrentVersion, string VersionUrl, string UpdateUrl)
    {
        this.ApplicationName = ApplicationName;
        this.CurrentVersion = CurrentVersion;
        this.VersionUrl = VersionUrl;
        this.UpdateUrl = UpdateUrl;
    }
}
