using System;
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Client_Gui_Uno_XamlTypeInfo
{
	internal partial class XamlTypeInfoProvider
	{
	    global::System.Collections.Generic.List<Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> OtherProviders {
	        get {
	            if (_otherProviders == null) {
	                global::System.Collections.Generic.List<Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> otherProviders = new global::System.Collections.Generic.List<Microsoft.UI.Xaml.Markup.IXamlMetadataProvider>();
	                Microsoft.UI.Xaml.Markup.IXamlMetadataProvider p;
	                p = new global::CommunityToolkit.Labs.WinUI.SettingsControlsRns.CommunityToolkit_Labs_WinUI_SettingsControls_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_Core_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_DataGrid_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_Input_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_Layout_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_Markdown_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_Media_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::Uno.Extensions.Navigation.Toolkit.WinUI.Uno_Extensions_Navigation_Toolkit_WinUI_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::Uno.Extensions.Navigation.WinUI.Uno_Extensions_Navigation_WinUI_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::Uno.Toolkit.UI.Uno_Toolkit_WinUI_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                p = new global::Uno.UI.Toolkit.Uno_UI_Toolkit_Windows_XamlTypeInfo.XamlMetaDataProvider();
	                otherProviders.Add(p);
	                _otherProviders = otherProviders;
	            }
	            return _otherProviders;
	        }
	    }
	    Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForName(string typeName)
	    {
	        // Check providers in order against name
	        // Return a failing result only if one is found
	        Microsoft.UI.Xaml.Markup.IXamlType result = null;
	        Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
	        foreach (var provider in OtherProviders) {
	            xamlType = provider.GetXamlType(typeName);
	            if (xamlType != null) {
	                // In the base case, return the first positive result seen. However, if
	                // a negative result that refers to a valid type is seen, 
	                // return it only if another provider cannot supply a type for the given
	                // name.
	                if (xamlType.IsConstructible) {
	                    // Found a buildable provider
	                    return xamlType;
	                }
	                result = xamlType;
	            }
	        }
	        return result;
	    }
	
	    Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForType(global::System.Type type)
	    {
	        // Check providers in order against type
	        // Return a failing result only if one is found
	        Microsoft.UI.Xaml.Markup.IXamlType result = null;
	        Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
	        foreach (var provider in OtherProviders) {
	            xamlType = provider.GetXamlType(type);
	            if (xamlType != null) {
	                // In the base case, return the first positive result seen. However, if
	                // a negative result that refers to a valid type is seen, 
	                // return it only if another provider cannot supply a type for the given
	                // name.
	                if (xamlType.IsConstructible) {
	                    // Found a buildable provider
	                    return xamlType;
	                }
	                result = xamlType;
	            }
	        }
	        return result;
	    }
	
			private object get_0_XamlControlsResources_UseCompactResources(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance;
				return that.UseCompactResources;
			}
			private void set_0_XamlControlsResources_UseCompactResources(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance;
				that.UseCompactResources = (bool)Value;
			}
			private object get_1_SplitButton_Flyout(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.SplitButton)instance;
				return that.Flyout;
			}
			private void set_1_SplitButton_Flyout(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.SplitButton)instance;
				that.Flyout = (global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase)Value;
			}
			private object get_2_SplitButton_Command(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.SplitButton)instance;
				return that.Command;
			}
			private void set_2_SplitButton_Command(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.SplitButton)instance;
				that.Command = (global::System.Windows.Input.ICommand)Value;
			}
			private object get_3_SplitButton_CommandParameter(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.SplitButton)instance;
				return that.CommandParameter;
			}
			private void set_3_SplitButton_CommandParameter(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.SplitButton)instance;
				that.CommandParameter = Value;
			}
			private object get_4_PersonPicture_ProfilePicture(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.ProfilePicture;
			}
			private void set_4_PersonPicture_ProfilePicture(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.ProfilePicture = (global::Microsoft.UI.Xaml.Media.ImageSource)Value;
			}
			private object get_5_PersonPicture_DisplayName(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.DisplayName;
			}
			private void set_5_PersonPicture_DisplayName(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.DisplayName = (string)Value;
			}
			private object get_6_PersonPicture_BadgeGlyph(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.BadgeGlyph;
			}
			private void set_6_PersonPicture_BadgeGlyph(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.BadgeGlyph = (string)Value;
			}
			private object get_7_PersonPicture_BadgeImageSource(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.BadgeImageSource;
			}
			private void set_7_PersonPicture_BadgeImageSource(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.BadgeImageSource = (global::Microsoft.UI.Xaml.Media.ImageSource)Value;
			}
			private object get_8_PersonPicture_BadgeNumber(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.BadgeNumber;
			}
			private void set_8_PersonPicture_BadgeNumber(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.BadgeNumber = (int)Value;
			}
			private object get_9_PersonPicture_BadgeText(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.BadgeText;
			}
			private void set_9_PersonPicture_BadgeText(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.BadgeText = (string)Value;
			}
			private object get_10_PersonPicture_Contact(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.Contact;
			}
			private void set_10_PersonPicture_Contact(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.Contact = (global::Windows.ApplicationModel.Contacts.Contact)Value;
			}
			private object get_11_PersonPicture_Initials(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.Initials;
			}
			private void set_11_PersonPicture_Initials(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.Initials = (string)Value;
			}
			private object get_12_PersonPicture_IsGroup(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.IsGroup;
			}
			private void set_12_PersonPicture_IsGroup(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.IsGroup = (bool)Value;
			}
			private object get_13_PersonPicture_PreferSmallImage(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.PreferSmallImage;
			}
			private void set_13_PersonPicture_PreferSmallImage(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				that.PreferSmallImage = (bool)Value;
			}
			private object get_14_PersonPicture_TemplateSettings(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.PersonPicture)instance;
				return that.TemplateSettings;
			}
			private object get_15_WrapPanel_HorizontalSpacing(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				return that.HorizontalSpacing;
			}
			private void set_15_WrapPanel_HorizontalSpacing(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				that.HorizontalSpacing = (double)Value;
			}
			private object get_16_WrapPanel_VerticalSpacing(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				return that.VerticalSpacing;
			}
			private void set_16_WrapPanel_VerticalSpacing(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				that.VerticalSpacing = (double)Value;
			}
			private object get_17_WrapPanel_Orientation(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				return that.Orientation;
			}
			private void set_17_WrapPanel_Orientation(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				that.Orientation = (global::Microsoft.UI.Xaml.Controls.Orientation)Value;
			}
			private object get_18_WrapPanel_Padding(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				return that.Padding;
			}
			private void set_18_WrapPanel_Padding(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				that.Padding = (global::Microsoft.UI.Xaml.Thickness)Value;
			}
			private object get_19_WrapPanel_StretchChild(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				return that.StretchChild;
			}
			private void set_19_WrapPanel_StretchChild(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Controls.WrapPanel)instance;
				that.StretchChild = (global::CommunityToolkit.WinUI.UI.Controls.StretchChild)Value;
			}
			private object get_20_AvatarSelector_AvatarSource(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector)instance;
				return that.AvatarSource;
			}
			private void set_20_AvatarSelector_AvatarSource(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector)instance;
				that.AvatarSource = (global::System.Collections.IEnumerable)Value;
			}
			private object get_21_AvatarSelector_SelectedAvatar(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector)instance;
				return that.SelectedAvatar;
			}
			private void set_21_AvatarSelector_SelectedAvatar(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector)instance;
				that.SelectedAvatar = (object)Value;
			}
			private object get_22_AvatarSelector_AddAvatarCommand(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector)instance;
				return that.AddAvatarCommand;
			}
			private void set_22_AvatarSelector_AddAvatarCommand(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector)instance;
				that.AddAvatarCommand = (global::System.Windows.Input.ICommand)Value;
			}
			private object get_23_AvatarSelector_UserName(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector)instance;
				return that.UserName;
			}
			private void set_23_AvatarSelector_UserName(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector)instance;
				that.UserName = (string)Value;
			}
			private object get_24_BoolToObjectConverter_TrueValue(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter)instance;
				return that.TrueValue;
			}
			private void set_24_BoolToObjectConverter_TrueValue(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter)instance;
				that.TrueValue = (object)Value;
			}
			private object get_25_BoolToObjectConverter_FalseValue(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter)instance;
				return that.FalseValue;
			}
			private void set_25_BoolToObjectConverter_FalseValue(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter)instance;
				that.FalseValue = (object)Value;
			}
			private object get_26_FileExplorer_RootPath(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer)instance;
				return that.RootPath;
			}
			private void set_26_FileExplorer_RootPath(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer)instance;
				that.RootPath = (string)Value;
			}
			private object get_27_FileExplorer_CurrentPath(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer)instance;
				return that.CurrentPath;
			}
			private void set_27_FileExplorer_CurrentPath(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer)instance;
				that.CurrentPath = (string)Value;
			}
			private object get_28_TreeView_SelectionMode(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.SelectionMode;
			}
			private void set_28_TreeView_SelectionMode(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.SelectionMode = (global::Microsoft.UI.Xaml.Controls.TreeViewSelectionMode)Value;
			}
			private object get_29_TreeView_ItemTemplate(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.ItemTemplate;
			}
			private void set_29_TreeView_ItemTemplate(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.ItemTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
			}
			private object get_30_TreeView_CanDragItems(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.CanDragItems;
			}
			private void set_30_TreeView_CanDragItems(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.CanDragItems = (bool)Value;
			}
			private object get_31_TreeView_CanReorderItems(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.CanReorderItems;
			}
			private void set_31_TreeView_CanReorderItems(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.CanReorderItems = (bool)Value;
			}
			private object get_32_TreeView_ItemContainerStyle(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.ItemContainerStyle;
			}
			private void set_32_TreeView_ItemContainerStyle(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.ItemContainerStyle = (global::Microsoft.UI.Xaml.Style)Value;
			}
			private object get_33_TreeView_ItemContainerStyleSelector(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.ItemContainerStyleSelector;
			}
			private void set_33_TreeView_ItemContainerStyleSelector(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.ItemContainerStyleSelector = (global::Microsoft.UI.Xaml.Controls.StyleSelector)Value;
			}
			private object get_34_TreeView_ItemContainerTransitions(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.ItemContainerTransitions;
			}
			private void set_34_TreeView_ItemContainerTransitions(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.ItemContainerTransitions = (global::Microsoft.UI.Xaml.Media.Animation.TransitionCollection)Value;
			}
			private object get_35_TreeView_ItemTemplateSelector(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.ItemTemplateSelector;
			}
			private void set_35_TreeView_ItemTemplateSelector(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.ItemTemplateSelector = (global::Microsoft.UI.Xaml.Controls.DataTemplateSelector)Value;
			}
			private object get_36_TreeView_ItemsSource(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.ItemsSource;
			}
			private void set_36_TreeView_ItemsSource(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.ItemsSource = (object)Value;
			}
			private object get_37_TreeView_RootNodes(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.RootNodes;
			}
			private object get_38_TreeViewNode_Children(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				return that.Children;
			}
			private object get_39_TreeViewNode_Content(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				return that.Content;
			}
			private void set_39_TreeViewNode_Content(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				that.Content = (object)Value;
			}
			private object get_40_TreeViewNode_Depth(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				return that.Depth;
			}
			private object get_41_TreeViewNode_HasChildren(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				return that.HasChildren;
			}
			private object get_42_TreeViewNode_HasUnrealizedChildren(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				return that.HasUnrealizedChildren;
			}
			private void set_42_TreeViewNode_HasUnrealizedChildren(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				that.HasUnrealizedChildren = (bool)Value;
			}
			private object get_43_TreeViewNode_IsExpanded(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				return that.IsExpanded;
			}
			private void set_43_TreeViewNode_IsExpanded(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				that.IsExpanded = (bool)Value;
			}
			private object get_44_TreeViewNode_Parent(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
				return that.Parent;
			}
			private object get_45_TreeView_SelectedItem(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.SelectedItem;
			}
			private void set_45_TreeView_SelectedItem(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.SelectedItem = (object)Value;
			}
			private object get_46_TreeView_SelectedItems(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return (global::System.Collections.Generic.IList<object>)that.SelectedItems;
			}
			private object get_47_TreeView_SelectedNode(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.SelectedNode;
			}
			private void set_47_TreeView_SelectedNode(object instance, object Value)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				that.SelectedNode = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)Value;
			}
			private object get_48_TreeView_SelectedNodes(object instance)
			{
				var that = (global::Microsoft.UI.Xaml.Controls.TreeView)instance;
				return that.SelectedNodes;
			}
			private object get_49_JsonExplorer_Json(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.JsonExplorer)instance;
				return that.Json;
			}
			private void set_49_JsonExplorer_Json(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.JsonExplorer)instance;
				that.Json = (string)Value;
			}
			private object get_50_StringLookupConverter_LookupTable(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.StringLookupConverter)instance;
				return that.LookupTable;
			}
			private void set_50_StringLookupConverter_LookupTable(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.StringLookupConverter)instance;
				that.LookupTable = (global::System.Collections.Generic.IDictionary<string, string>)Value;
			}
			private object get_51_EmptyObjectToObjectConverter_NotEmptyValue(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter)instance;
				return that.NotEmptyValue;
			}
			private void set_51_EmptyObjectToObjectConverter_NotEmptyValue(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter)instance;
				that.NotEmptyValue = (object)Value;
			}
			private object get_52_EmptyObjectToObjectConverter_EmptyValue(object instance)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter)instance;
				return that.EmptyValue;
			}
			private void set_52_EmptyObjectToObjectConverter_EmptyValue(object instance, object Value)
			{
				var that = (global::CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter)instance;
				that.EmptyValue = (object)Value;
			}
			private object get_53_StringSetBuilder_InputListSource(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder)instance;
				return that.InputListSource;
			}
			private void set_53_StringSetBuilder_InputListSource(object instance, object Value)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder)instance;
				that.InputListSource = (global::System.Collections.Generic.IEnumerable<string>)Value;
			}
			private object get_54_StringSetBuilder_SelectedList(object instance)
			{
				var that = (global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder)instance;
				return that.SelectedList;
			}
	}
}
