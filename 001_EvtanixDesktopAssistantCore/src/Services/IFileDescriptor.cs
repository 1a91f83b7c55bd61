namespace Evtanix.DesktopAssistant.Core.Services;

/// <summary>
/// Describes a file's content in a few words, or returns null when nothing is known of it.
/// </summary>
public interface IFileDescriptor
{
	string? GetDescription(string Path);
}
