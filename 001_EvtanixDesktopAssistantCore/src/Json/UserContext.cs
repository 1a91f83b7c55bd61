namespace Evtanix.DesktopAssistant.Core.Json;

/// <summary>
/// Builds a context from a Data.User with an optional description and the account's age in days.
/// </summary>
public class UserContext
{
    public string? Description;

    public int DaysOnBrainSoup;

    public UserContext(Data.User User)
    {
        // An empty description is stored as null.
        this.Description = User.Description != string.Empty ? User.Description : null;
        // The cast truncates to whole days. For example, 2.9 days becomes 2.
        this.DaysOnBrainSoup = (int)(DateTimeOffset.Now - User.Creation).TotalDays;
    }
}
