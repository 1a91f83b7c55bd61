#pragma warning disable 1591

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Client_Gui_Uno_XamlTypeInfo
{
    using global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
    using global::Microsoft.UI.Xaml;
    using global::Microsoft.UI.Xaml.Input;
    using global::Microsoft.UI.Xaml.Controls;
    using global::Microsoft.UI.Xaml.Controls.Primitives;
    using global::Microsoft.UI.Xaml.Data;
    using global::Microsoft.UI.Xaml.Markup;
    using global::Microsoft.UI.Xaml.Media;
    using global::Microsoft.UI.Xaml.Media.Animation;
    using global::System;
    using global::System.Collections.Generic;
    using global::Uno.Extensions.Navigation.UI;
    using global::Uno.Extensions.Navigation.Toolkit.UI;
    using global::Uno.Toolkit.UI;
    using global::CommunityToolkit.WinUI.UI.Controls;
    using global::CommunityToolkit.Labs.WinUI;
#if !UNO_REFERENCE_API && !HAS_MAUI_RESOURCES && !(HAS_MSUI_AGSH || IS_MSUI_ROSLYN)
    using global::Microsoft.UI.Xaml.Resources;
#endif

#if !HAS_MAUI_RESOURCES
    partial class XamlTypeInfoProvider
    {
        int LookupTypeIndexByName(string typeName)
        {
            if (_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if (string.CompareOrdinal(_typeNameTable[i], typeName) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        int LookupTypeIndexByType(global::System.Type type)
        {
            if(_typeTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeTable.Length; i++)
            {
                if (type == _typeTable[i])
                {
                    return i;
                }
            }
            return -1;
        }

        object Activate_0_XamlControlsResources() { return new global::Microsoft.UI.Xaml.Controls.XamlControlsResources(); }
        object Activate_4_ToolkitResources() { return new global::Uno.Toolkit.UI.ToolkitResources(); }
        object Activate_5_AvatarIdToProfilePicture() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.AvatarIdToProfilePicture(); }
        object Activate_6_NullToVisibilityConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.NullToVisibilityConverter(); }
        object Activate_7_SplitButton() { return new global::Microsoft.UI.Xaml.Controls.SplitButton(); }
        object Activate_11_PersonPicture() { return new global::Microsoft.UI.Xaml.Controls.PersonPicture(); }
        object Activate_16_Contact() { return new global::Windows.ApplicationModel.Contacts.Contact(); }
        object Activate_19_WrapPanel() { return new global::CommunityToolkit.WinUI.UI.Controls.WrapPanel(); }
        object Activate_27_AvatarSelector() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector(); }
        object Activate_30_BoolToVisibilityConverter() { return new global::CommunityToolkit.WinUI.UI.Converters.BoolToVisibilityConverter(); }
        object Activate_31_BoolToObjectConverter() { return new global::CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter(); }
        object Activate_32_FileExplorer() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer(); }
        object Activate_33_SingleLineTextConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.SingleLineTextConverter(); }
        object Activate_34_TreeView() { return new global::Microsoft.UI.Xaml.Controls.TreeView(); }
        object Activate_42_TreeViewNode() { return new global::Microsoft.UI.Xaml.Controls.TreeViewNode(); }
        object Activate_44_JsonExplorer() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.JsonExplorer(); }
        object Activate_45_StringLookupConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.StringLookupConverter(); }
        object Activate_47_TextBlockTooltipConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.TextBlockTooltipConverter(); }
        object Activate_48_StringVisibilityConverter() { return new global::CommunityToolkit.WinUI.UI.Converters.StringVisibilityConverter(); }
        object Activate_49_EmptyStringToObjectConverter() { return new global::CommunityToolkit.WinUI.UI.Converters.EmptyStringToObjectConverter(); }
        object Activate_50_EmptyObjectToObjectConverter() { return new global::CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter(); }
        object Activate_51_StringSetBuilder() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder(); }
        object Activate_54_FactorToPercentageConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.FactorToPercentageConverter(); }
        object Activate_55_SettingsCard() { return new global::CommunityToolkit.Labs.WinUI.SettingsCard(); }
        object Activate_59_MarkdownTextBlock() { return new global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock(); }
        object Activate_62_StyleDictionary() { return new global::ColorCode.Styling.StyleDictionary(); }
        object Activate_64_Collection() { return new global::System.Collections.ObjectModel.Collection<global::ColorCode.Styling.Style>(); }
        object Activate_69_AgentEditorDialog() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.AgentEditorDialog(); }
        object Activate_71_BoolToObjectConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToObjectConverter(); }
        object Activate_72_DoubleToObjectConverter() { return new global::CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter(); }
        object Activate_73_Expander() { return new global::Microsoft.UI.Xaml.Controls.Expander(); }
        object Activate_76_DropDownButton() { return new global::Microsoft.UI.Xaml.Controls.DropDownButton(); }
        object Activate_78_AgentListView() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.AgentListView(); }
        object Activate_79_SettingsExpander() { return new global::CommunityToolkit.Labs.WinUI.SettingsExpander(); }
        object Activate_81_NumberBox() { return new global::Microsoft.UI.Xaml.Controls.NumberBox(); }
        object Activate_87_ChatRoomConfigurationControl() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ChatRoomConfigurationControl(); }
        object Activate_88_ChatRoomConfigurationEditorDialog() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ChatRoomConfigurationEditorDialog(); }
        object Activate_89_DateTimeToStringConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.DateTimeToStringConverter(); }
        object Activate_90_RoleToProfileInitials() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToProfileInitials(); }
        object Activate_91_StringStartConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.StringStartConverter(); }
        object Activate_92_MarkdownPreprocessor() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.MarkdownPreprocessor(); }
        object Activate_93_RoleToObjectConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter(); }
        object Activate_94_TeachingTip() { return new global::Microsoft.UI.Xaml.Controls.TeachingTip(); }
        object Activate_100_TeachingTipTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.TeachingTipTemplateSettings(); }
        object Activate_101_ProgressRing() { return new global::Microsoft.UI.Xaml.Controls.ProgressRing(); }
        object Activate_103_ChatRoomView() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ChatRoomView(); }
        object Activate_105_DoubleToVisibilityConverter() { return new global::CommunityToolkit.WinUI.UI.Converters.DoubleToVisibilityConverter(); }
        object Activate_106_BoolToVisibilityConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToVisibilityConverter(); }
        object Activate_108_InfoSeverityConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.InfoSeverityConverter(); }
        object Activate_109_RoundToIntegerConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoundToIntegerConverter(); }
        object Activate_110_NavigationView() { return new global::Microsoft.UI.Xaml.Controls.NavigationView(); }
        object Activate_118_NavigationViewTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings(); }
        object Activate_119_WorkExecutorView() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.WorkExecutorView(); }
        object Activate_120_InfoBar() { return new global::Microsoft.UI.Xaml.Controls.InfoBar(); }
        object Activate_122_InfoBarTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings(); }
        object Activate_123_InfoBadge() { return new global::Microsoft.UI.Xaml.Controls.InfoBadge(); }
        object Activate_124_InfoBadgeTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.InfoBadgeTemplateSettings(); }
        object Activate_125_NavigationViewItem() { return new global::Microsoft.UI.Xaml.Controls.NavigationViewItem(); }
        object Activate_130_ChatView() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ChatView(); }
        object Activate_132_ViewModelBase() { return new global::Evtanix.DesktopAssistant.Client.Gui.ViewModels.ViewModelBase(); }
        object Activate_133_ReactiveObject() { return new global::ReactiveUI.ReactiveObject(); }
        object Activate_134_BoolNegationConverter() { return new global::CommunityToolkit.WinUI.UI.Converters.BoolNegationConverter(); }
        object Activate_135_MappedDriveToStringConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.MappedDriveToStringConverter(); }
        object Activate_136_ExternalModelConfiguratorItemTemplateSelector() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.TemplateSelectors.ExternalModelConfiguratorItemTemplateSelector(); }
        object Activate_137_TreeViewItem() { return new global::Microsoft.UI.Xaml.Controls.TreeViewItem(); }
        object Activate_139_TreeViewItemTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.TreeViewItemTemplateSettings(); }
        object Activate_140_EnumValuesExtension() { return new global::CommunityToolkit.WinUI.UI.EnumValuesExtension(); }
        object Activate_147_ConfigurationView() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ConfigurationView(); }
        object Activate_152_SurfaceDialOptions() { return new global::CommunityToolkit.WinUI.UI.SurfaceDialOptions(); }
        object Activate_153_ExternalModelEditorDialog() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ExternalModelEditorDialog(); }
        object Activate_154_ExternalModelProviderEditorDialog() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ExternalModelProviderEditorDialog(); }
        object Activate_156_WebView2() { return new global::Microsoft.UI.Xaml.Controls.WebView2(); }
        object Activate_160_LoginPage() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.LoginPage(); }
        object Activate_161_ExtendedSplashScreen() { return new global::Uno.Toolkit.UI.ExtendedSplashScreen(); }
        object Activate_162_LoadingView() { return new global::Uno.Toolkit.UI.LoadingView(); }
        object Activate_167_Shell() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.Shell(); }
        object Activate_168_SubscribeDialog() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.SubscribeDialog(); }
        object Activate_169_UserEditorDialog() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.UserEditorDialog(); }
        object Activate_170_NaNToObjectConverter() { return new global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.NaNToObjectConverter(); }

        void MapAdd_0_XamlControlsResources(object instance, object key, object item) { global::System.Collections.Generic.IDictionary<object, object> collection = (global::System.Collections.Generic.IDictionary<object, object>)instance; global::System.Object _key0 = (global::System.Object)key; global::System.Object _item0 = (global::System.Object)item; collection.Add(_key0, _item0);  }
        void MapAdd_4_ToolkitResources(object instance, object key, object item) { global::System.Collections.Generic.IDictionary<object, object> collection = (global::System.Collections.Generic.IDictionary<object, object>)instance; global::System.Object _key1 = (global::System.Object)key; global::System.Object _item1 = (global::System.Object)item; collection.Add(_key1, _item1);  }
        void VectorAdd_41_IList(object instance, object item) { global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.Controls.TreeViewNode> collection = (global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.Controls.TreeViewNode>)instance; global::Microsoft.UI.Xaml.Controls.TreeViewNode _item2 = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)item; collection.Add(_item2); }
        void VectorAdd_43_IList(object instance, object item) { global::System.Collections.Generic.ICollection<object> collection = (global::System.Collections.Generic.ICollection<object>)instance; global::System.Object _item3 = (global::System.Object)item; collection.Add(_item3); }
        void MapAdd_46_IDictionary(object instance, object key, object item) { global::System.Collections.Generic.IDictionary<string, string> collection = (global::System.Collections.Generic.IDictionary<string, string>)instance; global::System.String _key2 = (global::System.String)key; global::System.String _item4 = (global::System.String)item; collection.Add(_key2, _item4);  }
        void VectorAdd_53_ICollection(object instance, object item) { global::System.Collections.Generic.ICollection<string> collection = (global::System.Collections.Generic.ICollection<string>)instance; global::System.String _item5 = (global::System.String)item; collection.Add(_item5); }
        void VectorAdd_62_StyleDictionary(object instance, object item) { global::System.Collections.Generic.ICollection<global::ColorCode.Styling.Style> collection = (global::System.Collections.Generic.ICollection<global::ColorCode.Styling.Style>)instance; global::ColorCode.Styling.Style _item6 = (global::ColorCode.Styling.Style)item; collection.Add(_item6); }
        void VectorAdd_63_KeyedCollection(object instance, object item) { global::System.Collections.Generic.ICollection<global::ColorCode.Styling.Style> collection = (global::System.Collections.Generic.ICollection<global::ColorCode.Styling.Style>)instance; global::ColorCode.Styling.Style _item7 = (global::ColorCode.Styling.Style)item; collection.Add(_item7); }
        void VectorAdd_64_Collection(object instance, object item) { global::System.Collections.Generic.ICollection<global::ColorCode.Styling.Style> collection = (global::System.Collections.Generic.ICollection<global::ColorCode.Styling.Style>)instance; global::ColorCode.Styling.Style _item8 = (global::ColorCode.Styling.Style)item; collection.Add(_item8); }
    }
#endif
}
#pragma warning restore 1591
