namespace Evtanix.DesktopAssistant.Core.Data;

/// <summary>
/// Who wrote a message. Stored by member name, so members must not be renamed.
/// </summary>
public enum Role
{
	System,
	Human,
	Agent,
}

/// <summary>
/// What a Media holds. Stored by member name, so members must not be renamed.
/// </summary>
public enum MediaType
{
	Text,
	Audio,
	Image,
	Code,
}
