using Evtanix.DesktopAssistant.Bond;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.TemplateSelectors;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

/// <summary>
/// Chooses between two data templates in a list holding both external model providers and their
/// models, based on the item's runtime type.
/// </summary>
public class ExternalModelConfiguratorItemTemplateSelector : DataTemplateSelector
{
    public DataTemplate? ModelProviderTemplate { get; set; }
    public DataTemplate? ModelTemplate { get; set; }

    protected override DataTemplate? SelectTemplateCore(object item)
    {
        if (item is ExternalModelProvider)
        {
            return this.ModelProviderTemplate;
        }
        else if (item is ExternalModel)
        {
            return this.ModelTemplate;
        }
        // Any other item type gets whatever the base selector returns.
        return base.SelectTemplateCore(item);
    }
}
