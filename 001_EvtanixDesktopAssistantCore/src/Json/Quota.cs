using Newtonsoft.Json;
using System.ComponentModel;

namespace Evtanix.DesktopAssistant.Core.Json;

/// <summary>
/// Tracks a quota's limit and usage, and raises PropertyChanged for the derived values as well as
/// the changed one. That lets bound views of Remaining and the percentages refresh when Max or Used
/// is set.
/// </summary>
public class Quota : INotifyPropertyChanged
{
    public long Max
    {
        get => max;
        set
        {
            // Assigning an equal value raises no notifications.
            if (max == value) return;
            max = value;
            RaisePropertyChanged(nameof(Remaining));
            RaisePropertyChanged(nameof(UsedPercentage));
            RaisePropertyChanged(nameof(RemainingPercentage));
            RaisePropertyChanged(nameof(Max));
        }
    }

    public long Used
    {
        get => used;
        set
        {
            if (used == value) return;
            used = value;
            RaisePropertyChanged(nameof(Remaining));
            RaisePropertyChanged(nameof(UsedPercentage));
            RaisePropertyChanged(nameof(RemainingPercentage));
            RaisePropertyChanged(nameof(Used));
        }
    }

    [JsonIgnore]
    public long Remaining => Max - Used;

    [JsonIgnore]
    public double UsedPercentage => this.Max == 0 ? 100 : (double)this.Used / this.Max * 100;

    [JsonIgnore]
    public double RemainingPercentage => this.Max == 0 ? 0 : (double)(this.Max - this.Used) / this.Max * 100;

    [field: NonSerialized]
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void RaisePropertyChanged(string PropertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
    }

    private long max;
    private long used;
}
