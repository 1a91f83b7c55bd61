#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Client_Gui_Uno_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            global::Microsoft.UI.Xaml.Markup.XamlMember xamlMember = null;
            global::Microsoft.UI.Xaml.Markup.XamlUserType userType; // Re-used for each case
            switch (longMemberName)
            {
				case "Microsoft.UI.Xaml.Controls.XamlControlsResources.UseCompactResources":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.XamlControlsResources");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "UseCompactResources", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_0_XamlControlsResources_UseCompactResources;
					xamlMember.Setter = set_0_XamlControlsResources_UseCompactResources;
					break;

				case "Microsoft.UI.Xaml.Controls.SplitButton.Flyout":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SplitButton");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Flyout", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_1_SplitButton_Flyout;
					xamlMember.Setter = set_1_SplitButton_Flyout;
					break;

				case "Microsoft.UI.Xaml.Controls.SplitButton.Command":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SplitButton");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Command", "System.Windows.Input.ICommand");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_2_SplitButton_Command;
					xamlMember.Setter = set_2_SplitButton_Command;
					break;

				case "Microsoft.UI.Xaml.Controls.SplitButton.CommandParameter":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SplitButton");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CommandParameter", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_3_SplitButton_CommandParameter;
					xamlMember.Setter = set_3_SplitButton_CommandParameter;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.ProfilePicture":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ProfilePicture", "Microsoft.UI.Xaml.Media.ImageSource");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_4_PersonPicture_ProfilePicture;
					xamlMember.Setter = set_4_PersonPicture_ProfilePicture;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.DisplayName":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "DisplayName", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_5_PersonPicture_DisplayName;
					xamlMember.Setter = set_5_PersonPicture_DisplayName;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.BadgeGlyph":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BadgeGlyph", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_6_PersonPicture_BadgeGlyph;
					xamlMember.Setter = set_6_PersonPicture_BadgeGlyph;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.BadgeImageSource":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BadgeImageSource", "Microsoft.UI.Xaml.Media.ImageSource");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_7_PersonPicture_BadgeImageSource;
					xamlMember.Setter = set_7_PersonPicture_BadgeImageSource;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.BadgeNumber":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BadgeNumber", "Int32");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_8_PersonPicture_BadgeNumber;
					xamlMember.Setter = set_8_PersonPicture_BadgeNumber;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.BadgeText":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BadgeText", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_9_PersonPicture_BadgeText;
					xamlMember.Setter = set_9_PersonPicture_BadgeText;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.Contact":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Contact", "Windows.ApplicationModel.Contacts.Contact");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_10_PersonPicture_Contact;
					xamlMember.Setter = set_10_PersonPicture_Contact;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.Initials":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Initials", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_11_PersonPicture_Initials;
					xamlMember.Setter = set_11_PersonPicture_Initials;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.IsGroup":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsGroup", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_12_PersonPicture_IsGroup;
					xamlMember.Setter = set_12_PersonPicture_IsGroup;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.PreferSmallImage":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PreferSmallImage", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_13_PersonPicture_PreferSmallImage;
					xamlMember.Setter = set_13_PersonPicture_PreferSmallImage;
					break;

				case "Microsoft.UI.Xaml.Controls.PersonPicture.TemplateSettings":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.PersonPictureTemplateSettings");
					xamlMember.Getter = get_14_PersonPicture_TemplateSettings;
					xamlMember.SetIsReadOnly();
					break;

                case "CommunityToolkit.WinUI.UI.Controls.WrapPanel.HorizontalSpacing":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.WrapPanel");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HorizontalSpacing", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_15_WrapPanel_HorizontalSpacing;
					xamlMember.Setter = set_15_WrapPanel_HorizontalSpacing;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.WrapPanel.VerticalSpacing":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.WrapPanel");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "VerticalSpacing", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_16_WrapPanel_VerticalSpacing;
					xamlMember.Setter = set_16_WrapPanel_VerticalSpacing;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.WrapPanel.Orientation":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.WrapPanel");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Orientation", "Microsoft.UI.Xaml.Controls.Orientation");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_17_WrapPanel_Orientation;
					xamlMember.Setter = set_17_WrapPanel_Orientation;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.WrapPanel.Padding":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.WrapPanel");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Padding", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_18_WrapPanel_Padding;
					xamlMember.Setter = set_18_WrapPanel_Padding;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.WrapPanel.StretchChild":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.WrapPanel");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "StretchChild", "CommunityToolkit.WinUI.UI.Controls.StretchChild");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_19_WrapPanel_StretchChild;
					xamlMember.Setter = set_19_WrapPanel_StretchChild;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector.AvatarSource":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AvatarSource", "System.Collections.IEnumerable");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_20_AvatarSelector_AvatarSource;
					xamlMember.Setter = set_20_AvatarSelector_AvatarSource;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector.SelectedAvatar":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedAvatar", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_21_AvatarSelector_SelectedAvatar;
					xamlMember.Setter = set_21_AvatarSelector_SelectedAvatar;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector.AddAvatarCommand":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AddAvatarCommand", "System.Windows.Input.ICommand");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_22_AvatarSelector_AddAvatarCommand;
					xamlMember.Setter = set_22_AvatarSelector_AddAvatarCommand;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector.UserName":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.AvatarSelector");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "UserName", "String");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_23_AvatarSelector_UserName;
					xamlMember.Setter = set_23_AvatarSelector_UserName;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter.TrueValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TrueValue", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_24_BoolToObjectConverter_TrueValue;
					xamlMember.Setter = set_24_BoolToObjectConverter_TrueValue;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter.FalseValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FalseValue", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_25_BoolToObjectConverter_FalseValue;
					xamlMember.Setter = set_25_BoolToObjectConverter_FalseValue;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer.RootPath":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "RootPath", "String");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_26_FileExplorer_RootPath;
					xamlMember.Setter = set_26_FileExplorer_RootPath;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer.CurrentPath":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CurrentPath", "String");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_27_FileExplorer_CurrentPath;
					xamlMember.Setter = set_27_FileExplorer_CurrentPath;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.SelectionMode":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectionMode", "Microsoft.UI.Xaml.Controls.TreeViewSelectionMode");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_28_TreeView_SelectionMode;
					xamlMember.Setter = set_28_TreeView_SelectionMode;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.ItemTemplate":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_29_TreeView_ItemTemplate;
					xamlMember.Setter = set_29_TreeView_ItemTemplate;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.CanDragItems":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CanDragItems", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_30_TreeView_CanDragItems;
					xamlMember.Setter = set_30_TreeView_CanDragItems;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.CanReorderItems":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CanReorderItems", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_31_TreeView_CanReorderItems;
					xamlMember.Setter = set_31_TreeView_CanReorderItems;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.ItemContainerStyle":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemContainerStyle", "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_32_TreeView_ItemContainerStyle;
					xamlMember.Setter = set_32_TreeView_ItemContainerStyle;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.ItemContainerStyleSelector":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemContainerStyleSelector", "Microsoft.UI.Xaml.Controls.StyleSelector");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_33_TreeView_ItemContainerStyleSelector;
					xamlMember.Setter = set_33_TreeView_ItemContainerStyleSelector;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.ItemContainerTransitions":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemContainerTransitions", "Microsoft.UI.Xaml.Media.Animation.TransitionCollection");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_34_TreeView_ItemContainerTransitions;
					xamlMember.Setter = set_34_TreeView_ItemContainerTransitions;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.ItemTemplateSelector":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_35_TreeView_ItemTemplateSelector;
					xamlMember.Setter = set_35_TreeView_ItemTemplateSelector;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.ItemsSource":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemsSource", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_36_TreeView_ItemsSource;
					xamlMember.Setter = set_36_TreeView_ItemsSource;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.RootNodes":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "RootNodes", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
					xamlMember.Getter = get_37_TreeView_RootNodes;
					xamlMember.SetIsReadOnly();
					break;

                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Children", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
					xamlMember.Getter = get_38_TreeViewNode_Children;
					xamlMember.SetIsReadOnly();
					break;

                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Content", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_39_TreeViewNode_Content;
					xamlMember.Setter = set_39_TreeViewNode_Content;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Depth", "Int32");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_40_TreeViewNode_Depth;
					xamlMember.SetIsReadOnly();
					break;

                case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HasChildren", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_41_TreeViewNode_HasChildren;
					xamlMember.SetIsReadOnly();
					break;

                case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HasUnrealizedChildren", "Boolean");
					xamlMember.Getter = get_42_TreeViewNode_HasUnrealizedChildren;
					xamlMember.Setter = set_42_TreeViewNode_HasUnrealizedChildren;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_43_TreeViewNode_IsExpanded;
					xamlMember.Setter = set_43_TreeViewNode_IsExpanded;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Parent", "Microsoft.UI.Xaml.Controls.TreeViewNode");
					xamlMember.Getter = get_44_TreeViewNode_Parent;
					xamlMember.SetIsReadOnly();
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.SelectedItem":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedItem", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_45_TreeView_SelectedItem;
					xamlMember.Setter = set_45_TreeView_SelectedItem;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.SelectedItems":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedItems", "System.Collections.Generic.IList`1<Object>");
					xamlMember.Getter = get_46_TreeView_SelectedItems;
					xamlMember.SetIsReadOnly();
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.SelectedNode":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedNode", "Microsoft.UI.Xaml.Controls.TreeViewNode");
					xamlMember.Getter = get_47_TreeView_SelectedNode;
					xamlMember.Setter = set_47_TreeView_SelectedNode;
					break;

                case "Microsoft.UI.Xaml.Controls.TreeView.SelectedNodes":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedNodes", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
					xamlMember.Getter = get_48_TreeView_SelectedNodes;
					xamlMember.SetIsReadOnly();
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.JsonExplorer.Json":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.JsonExplorer");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Json", "String");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_49_JsonExplorer_Json;
					xamlMember.Setter = set_49_JsonExplorer_Json;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.StringLookupConverter.LookupTable":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.StringLookupConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "LookupTable", "System.Collections.Generic.IDictionary`2<String, String>");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_50_StringLookupConverter_LookupTable;
					xamlMember.Setter = set_50_StringLookupConverter_LookupTable;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter.NotEmptyValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "NotEmptyValue", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_51_EmptyObjectToObjectConverter_NotEmptyValue;
					xamlMember.Setter = set_51_EmptyObjectToObjectConverter_NotEmptyValue;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter.EmptyValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "EmptyValue", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_52_EmptyObjectToObjectConverter_EmptyValue;
					xamlMember.Setter = set_52_EmptyObjectToObjectConverter_EmptyValue;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder.InputListSource":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InputListSource", "System.Collections.Generic.IEnumerable`1<String>");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_53_StringSetBuilder_InputListSource;
					xamlMember.Setter = set_53_StringSetBuilder_InputListSource;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder.SelectedList":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedList", "System.Collections.Generic.ICollection`1<String>");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_54_StringSetBuilder_SelectedList;
					xamlMember.Setter = set_54_StringSetBuilder_SelectedList;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder.Descriptions":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.StringSetBuilder");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Descriptions", "System.Collections.Generic.IDictionary`2<String, String>");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_55_StringSetBuilder_Descriptions;
					xamlMember.Setter = set_55_StringSetBuilder_Descriptions;
					break;

                case "Microsoft.UI.Xaml.Thickness.Left":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Thickness");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Left", "Double");
					xamlMember.Getter = get_56_Thickness_Left;
					xamlMember.Setter = set_56_Thickness_Left;
					break;

                case "Microsoft.UI.Xaml.Thickness.Top":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Thickness");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Top", "Double");
					xamlMember.Getter = get_57_Thickness_Top;
					xamlMember.Setter = set_57_Thickness_Top;
					break;

                case "Microsoft.UI.Xaml.Thickness.Right":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Thickness");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Right", "Double");
					xamlMember.Getter = get_58_Thickness_Right;
					xamlMember.Setter = set_58_Thickness_Right;
					break;

                case "Microsoft.UI.Xaml.Thickness.Bottom":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Thickness");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Bottom", "Double");
					xamlMember.Getter = get_59_Thickness_Bottom;
					xamlMember.Setter = set_59_Thickness_Bottom;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsCard.HeaderIcon":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsCard");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderIcon", "Microsoft.UI.Xaml.Controls.IconElement");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_60_SettingsCard_HeaderIcon;
					xamlMember.Setter = set_60_SettingsCard_HeaderIcon;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsCard.Description":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsCard");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Description", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_61_SettingsCard_Description;
					xamlMember.Setter = set_61_SettingsCard_Description;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsCard.Header":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsCard");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_62_SettingsCard_Header;
					xamlMember.Setter = set_62_SettingsCard_Header;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsCard.ContentAlignment":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsCard");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ContentAlignment", "CommunityToolkit.Labs.WinUI.ContentAlignment");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_63_SettingsCard_ContentAlignment;
					xamlMember.Setter = set_63_SettingsCard_ContentAlignment;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsCard.ActionIcon":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsCard");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ActionIcon", "Microsoft.UI.Xaml.Controls.IconElement");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_64_SettingsCard_ActionIcon;
					xamlMember.Setter = set_64_SettingsCard_ActionIcon;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsCard.ActionIconToolTip":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsCard");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ActionIconToolTip", "String");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_65_SettingsCard_ActionIconToolTip;
					xamlMember.Setter = set_65_SettingsCard_ActionIconToolTip;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsCard.IsClickEnabled":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsCard");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsClickEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_66_SettingsCard_IsClickEnabled;
					xamlMember.Setter = set_66_SettingsCard_IsClickEnabled;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsCard.IsActionIconVisible":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsCard");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsActionIconVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_67_SettingsCard_IsActionIconVisible;
					xamlMember.Setter = set_67_SettingsCard_IsActionIconVisible;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ParagraphLineHeight":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ParagraphLineHeight", "Int32");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_68_MarkdownTextBlock_ParagraphLineHeight;
					xamlMember.Setter = set_68_MarkdownTextBlock_ParagraphLineHeight;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Text":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Text", "String");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_69_MarkdownTextBlock_Text;
					xamlMember.Setter = set_69_MarkdownTextBlock_Text;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageMaxWidth":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ImageMaxWidth", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_70_MarkdownTextBlock_ImageMaxWidth;
					xamlMember.Setter = set_70_MarkdownTextBlock_ImageMaxWidth;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageMaxHeight":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ImageMaxHeight", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_71_MarkdownTextBlock_ImageMaxHeight;
					xamlMember.Setter = set_71_MarkdownTextBlock_ImageMaxHeight;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageStretch":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ImageStretch", "Microsoft.UI.Xaml.Media.Stretch");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_72_MarkdownTextBlock_ImageStretch;
					xamlMember.Setter = set_72_MarkdownTextBlock_ImageStretch;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBorderThickness":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CodeBorderThickness", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_73_MarkdownTextBlock_CodeBorderThickness;
					xamlMember.Setter = set_73_MarkdownTextBlock_CodeBorderThickness;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBorderThickness":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InlineCodeBorderThickness", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_74_MarkdownTextBlock_InlineCodeBorderThickness;
					xamlMember.Setter = set_74_MarkdownTextBlock_InlineCodeBorderThickness;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodePadding":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InlineCodePadding", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_75_MarkdownTextBlock_InlineCodePadding;
					xamlMember.Setter = set_75_MarkdownTextBlock_InlineCodePadding;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeMargin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InlineCodeMargin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_76_MarkdownTextBlock_InlineCodeMargin;
					xamlMember.Setter = set_76_MarkdownTextBlock_InlineCodeMargin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeMargin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CodeMargin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_77_MarkdownTextBlock_CodeMargin;
					xamlMember.Setter = set_77_MarkdownTextBlock_CodeMargin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodePadding":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CodePadding", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_78_MarkdownTextBlock_CodePadding;
					xamlMember.Setter = set_78_MarkdownTextBlock_CodePadding;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1FontSize":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header1FontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_79_MarkdownTextBlock_Header1FontSize;
					xamlMember.Setter = set_79_MarkdownTextBlock_Header1FontSize;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1Margin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header1Margin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_80_MarkdownTextBlock_Header1Margin;
					xamlMember.Setter = set_80_MarkdownTextBlock_Header1Margin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2FontSize":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header2FontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_81_MarkdownTextBlock_Header2FontSize;
					xamlMember.Setter = set_81_MarkdownTextBlock_Header2FontSize;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2Margin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header2Margin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_82_MarkdownTextBlock_Header2Margin;
					xamlMember.Setter = set_82_MarkdownTextBlock_Header2Margin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3FontSize":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header3FontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_83_MarkdownTextBlock_Header3FontSize;
					xamlMember.Setter = set_83_MarkdownTextBlock_Header3FontSize;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3Margin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header3Margin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_84_MarkdownTextBlock_Header3Margin;
					xamlMember.Setter = set_84_MarkdownTextBlock_Header3Margin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4FontSize":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header4FontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_85_MarkdownTextBlock_Header4FontSize;
					xamlMember.Setter = set_85_MarkdownTextBlock_Header4FontSize;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4Margin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header4Margin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_86_MarkdownTextBlock_Header4Margin;
					xamlMember.Setter = set_86_MarkdownTextBlock_Header4Margin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5FontSize":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header5FontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_87_MarkdownTextBlock_Header5FontSize;
					xamlMember.Setter = set_87_MarkdownTextBlock_Header5FontSize;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5Margin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header5Margin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_88_MarkdownTextBlock_Header5Margin;
					xamlMember.Setter = set_88_MarkdownTextBlock_Header5Margin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6FontSize":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header6FontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_89_MarkdownTextBlock_Header6FontSize;
					xamlMember.Setter = set_89_MarkdownTextBlock_Header6FontSize;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6Margin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header6Margin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_90_MarkdownTextBlock_Header6Margin;
					xamlMember.Setter = set_90_MarkdownTextBlock_Header6Margin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleMargin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HorizontalRuleMargin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_91_MarkdownTextBlock_HorizontalRuleMargin;
					xamlMember.Setter = set_91_MarkdownTextBlock_HorizontalRuleMargin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleThickness":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HorizontalRuleThickness", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_92_MarkdownTextBlock_HorizontalRuleThickness;
					xamlMember.Setter = set_92_MarkdownTextBlock_HorizontalRuleThickness;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListMargin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ListMargin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_93_MarkdownTextBlock_ListMargin;
					xamlMember.Setter = set_93_MarkdownTextBlock_ListMargin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListGutterWidth":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ListGutterWidth", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_94_MarkdownTextBlock_ListGutterWidth;
					xamlMember.Setter = set_94_MarkdownTextBlock_ListGutterWidth;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListBulletSpacing":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ListBulletSpacing", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_95_MarkdownTextBlock_ListBulletSpacing;
					xamlMember.Setter = set_95_MarkdownTextBlock_ListBulletSpacing;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ParagraphMargin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ParagraphMargin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_96_MarkdownTextBlock_ParagraphMargin;
					xamlMember.Setter = set_96_MarkdownTextBlock_ParagraphMargin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBorderThickness":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "QuoteBorderThickness", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_97_MarkdownTextBlock_QuoteBorderThickness;
					xamlMember.Setter = set_97_MarkdownTextBlock_QuoteBorderThickness;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteMargin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "QuoteMargin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_98_MarkdownTextBlock_QuoteMargin;
					xamlMember.Setter = set_98_MarkdownTextBlock_QuoteMargin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuotePadding":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "QuotePadding", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_99_MarkdownTextBlock_QuotePadding;
					xamlMember.Setter = set_99_MarkdownTextBlock_QuotePadding;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.YamlBorderThickness":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "YamlBorderThickness", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_100_MarkdownTextBlock_YamlBorderThickness;
					xamlMember.Setter = set_100_MarkdownTextBlock_YamlBorderThickness;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableBorderThickness":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TableBorderThickness", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_101_MarkdownTextBlock_TableBorderThickness;
					xamlMember.Setter = set_101_MarkdownTextBlock_TableBorderThickness;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableCellPadding":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TableCellPadding", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_102_MarkdownTextBlock_TableCellPadding;
					xamlMember.Setter = set_102_MarkdownTextBlock_TableCellPadding;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableMargin":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TableMargin", "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_103_MarkdownTextBlock_TableMargin;
					xamlMember.Setter = set_103_MarkdownTextBlock_TableMargin;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TextWrapping":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TextWrapping", "Microsoft.UI.Xaml.TextWrapping");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_104_MarkdownTextBlock_TextWrapping;
					xamlMember.Setter = set_104_MarkdownTextBlock_TextWrapping;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.UseSyntaxHighlighting":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "UseSyntaxHighlighting", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_105_MarkdownTextBlock_UseSyntaxHighlighting;
					xamlMember.Setter = set_105_MarkdownTextBlock_UseSyntaxHighlighting;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.WrapCodeBlock":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "WrapCodeBlock", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_106_MarkdownTextBlock_WrapCodeBlock;
					xamlMember.Setter = set_106_MarkdownTextBlock_WrapCodeBlock;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeStyling":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CodeStyling", "ColorCode.Styling.StyleDictionary");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_107_MarkdownTextBlock_CodeStyling;
					xamlMember.Setter = set_107_MarkdownTextBlock_CodeStyling;
					break;

                case "ColorCode.Styling.Style.Background":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Background", "String");
					xamlMember.Getter = get_108_Style_Background;
					xamlMember.Setter = set_108_Style_Background;
					break;

                case "ColorCode.Styling.Style.Foreground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Foreground", "String");
					xamlMember.Getter = get_109_Style_Foreground;
					xamlMember.Setter = set_109_Style_Foreground;
					break;

                case "ColorCode.Styling.Style.ScopeName":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ScopeName", "String");
					xamlMember.Getter = get_110_Style_ScopeName;
					xamlMember.Setter = set_110_Style_ScopeName;
					break;

                case "ColorCode.Styling.Style.ReferenceName":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ReferenceName", "String");
					xamlMember.Getter = get_111_Style_ReferenceName;
					xamlMember.Setter = set_111_Style_ReferenceName;
					break;

                case "ColorCode.Styling.Style.Italic":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Italic", "Boolean");
					xamlMember.Getter = get_112_Style_Italic;
					xamlMember.Setter = set_112_Style_Italic;
					break;

                case "ColorCode.Styling.Style.Bold":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Bold", "Boolean");
					xamlMember.Getter = get_113_Style_Bold;
					xamlMember.Setter = set_113_Style_Bold;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.IsTextSelectionEnabled":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsTextSelectionEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_114_MarkdownTextBlock_IsTextSelectionEnabled;
					xamlMember.Setter = set_114_MarkdownTextBlock_IsTextSelectionEnabled;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.LinkForeground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "LinkForeground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_115_MarkdownTextBlock_LinkForeground;
					xamlMember.Setter = set_115_MarkdownTextBlock_LinkForeground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBackground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CodeBackground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_116_MarkdownTextBlock_CodeBackground;
					xamlMember.Setter = set_116_MarkdownTextBlock_CodeBackground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBorderBrush":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CodeBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_117_MarkdownTextBlock_CodeBorderBrush;
					xamlMember.Setter = set_117_MarkdownTextBlock_CodeBorderBrush;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeForeground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CodeForeground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_118_MarkdownTextBlock_CodeForeground;
					xamlMember.Setter = set_118_MarkdownTextBlock_CodeForeground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeFontFamily":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CodeFontFamily", "Microsoft.UI.Xaml.Media.FontFamily");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_119_MarkdownTextBlock_CodeFontFamily;
					xamlMember.Setter = set_119_MarkdownTextBlock_CodeFontFamily;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeFontFamily":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InlineCodeFontFamily", "Microsoft.UI.Xaml.Media.FontFamily");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_120_MarkdownTextBlock_InlineCodeFontFamily;
					xamlMember.Setter = set_120_MarkdownTextBlock_InlineCodeFontFamily;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBackground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InlineCodeBackground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_121_MarkdownTextBlock_InlineCodeBackground;
					xamlMember.Setter = set_121_MarkdownTextBlock_InlineCodeBackground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeForeground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InlineCodeForeground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_122_MarkdownTextBlock_InlineCodeForeground;
					xamlMember.Setter = set_122_MarkdownTextBlock_InlineCodeForeground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBorderBrush":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InlineCodeBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_123_MarkdownTextBlock_InlineCodeBorderBrush;
					xamlMember.Setter = set_123_MarkdownTextBlock_InlineCodeBorderBrush;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.EmojiFontFamily":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "EmojiFontFamily", "Microsoft.UI.Xaml.Media.FontFamily");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_124_MarkdownTextBlock_EmojiFontFamily;
					xamlMember.Setter = set_124_MarkdownTextBlock_EmojiFontFamily;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1FontWeight":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header1FontWeight", "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_125_MarkdownTextBlock_Header1FontWeight;
					xamlMember.Setter = set_125_MarkdownTextBlock_Header1FontWeight;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1Foreground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header1Foreground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_126_MarkdownTextBlock_Header1Foreground;
					xamlMember.Setter = set_126_MarkdownTextBlock_Header1Foreground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2FontWeight":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header2FontWeight", "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_127_MarkdownTextBlock_Header2FontWeight;
					xamlMember.Setter = set_127_MarkdownTextBlock_Header2FontWeight;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2Foreground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header2Foreground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_128_MarkdownTextBlock_Header2Foreground;
					xamlMember.Setter = set_128_MarkdownTextBlock_Header2Foreground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3FontWeight":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header3FontWeight", "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_129_MarkdownTextBlock_Header3FontWeight;
					xamlMember.Setter = set_129_MarkdownTextBlock_Header3FontWeight;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3Foreground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header3Foreground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_130_MarkdownTextBlock_Header3Foreground;
					xamlMember.Setter = set_130_MarkdownTextBlock_Header3Foreground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4FontWeight":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header4FontWeight", "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_131_MarkdownTextBlock_Header4FontWeight;
					xamlMember.Setter = set_131_MarkdownTextBlock_Header4FontWeight;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4Foreground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header4Foreground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_132_MarkdownTextBlock_Header4Foreground;
					xamlMember.Setter = set_132_MarkdownTextBlock_Header4Foreground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5FontWeight":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header5FontWeight", "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_133_MarkdownTextBlock_Header5FontWeight;
					xamlMember.Setter = set_133_MarkdownTextBlock_Header5FontWeight;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5Foreground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header5Foreground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_134_MarkdownTextBlock_Header5Foreground;
					xamlMember.Setter = set_134_MarkdownTextBlock_Header5Foreground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6FontWeight":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header6FontWeight", "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_135_MarkdownTextBlock_Header6FontWeight;
					xamlMember.Setter = set_135_MarkdownTextBlock_Header6FontWeight;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6Foreground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header6Foreground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_136_MarkdownTextBlock_Header6Foreground;
					xamlMember.Setter = set_136_MarkdownTextBlock_Header6Foreground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleBrush":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HorizontalRuleBrush", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_137_MarkdownTextBlock_HorizontalRuleBrush;
					xamlMember.Setter = set_137_MarkdownTextBlock_HorizontalRuleBrush;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBackground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "QuoteBackground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_138_MarkdownTextBlock_QuoteBackground;
					xamlMember.Setter = set_138_MarkdownTextBlock_QuoteBackground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBorderBrush":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "QuoteBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_139_MarkdownTextBlock_QuoteBorderBrush;
					xamlMember.Setter = set_139_MarkdownTextBlock_QuoteBorderBrush;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteForeground":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "QuoteForeground", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_140_MarkdownTextBlock_QuoteForeground;
					xamlMember.Setter = set_140_MarkdownTextBlock_QuoteForeground;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableBorderBrush":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TableBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_141_MarkdownTextBlock_TableBorderBrush;
					xamlMember.Setter = set_141_MarkdownTextBlock_TableBorderBrush;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.YamlBorderBrush":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "YamlBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_142_MarkdownTextBlock_YamlBorderBrush;
					xamlMember.Setter = set_142_MarkdownTextBlock_YamlBorderBrush;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.UriPrefix":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "UriPrefix", "String");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_143_MarkdownTextBlock_UriPrefix;
					xamlMember.Setter = set_143_MarkdownTextBlock_UriPrefix;
					break;

                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.SchemeList":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SchemeList", "String");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_144_MarkdownTextBlock_SchemeList;
					xamlMember.Setter = set_144_MarkdownTextBlock_SchemeList;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToObjectConverter.TrueObject":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TrueObject", "Object");
					xamlMember.Getter = get_145_BoolToObjectConverter_TrueObject;
					xamlMember.Setter = set_145_BoolToObjectConverter_TrueObject;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToObjectConverter.FalseObject":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FalseObject", "Object");
					xamlMember.Getter = get_146_BoolToObjectConverter_FalseObject;
					xamlMember.Setter = set_146_BoolToObjectConverter_FalseObject;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter.GreaterThan":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "GreaterThan", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_147_DoubleToObjectConverter_GreaterThan;
					xamlMember.Setter = set_147_DoubleToObjectConverter_GreaterThan;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter.TrueValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TrueValue", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_148_DoubleToObjectConverter_TrueValue;
					xamlMember.Setter = set_148_DoubleToObjectConverter_TrueValue;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter.FalseValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FalseValue", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_149_DoubleToObjectConverter_FalseValue;
					xamlMember.Setter = set_149_DoubleToObjectConverter_FalseValue;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter.NullValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "NullValue", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_150_DoubleToObjectConverter_NullValue;
					xamlMember.Setter = set_150_DoubleToObjectConverter_NullValue;
					break;

                case "CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter.LessThan":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "LessThan", "Double");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_151_DoubleToObjectConverter_LessThan;
					xamlMember.Setter = set_151_DoubleToObjectConverter_LessThan;
					break;

				case "Microsoft.UI.Xaml.Controls.Expander.IsExpanded":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsExpanded", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_152_Expander_IsExpanded;
					xamlMember.Setter = set_152_Expander_IsExpanded;
					break;

				case "Microsoft.UI.Xaml.Controls.Expander.Header":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_153_Expander_Header;
					xamlMember.Setter = set_153_Expander_Header;
					break;

				case "Microsoft.UI.Xaml.Controls.Expander.ExpandDirection":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ExpandDirection", "Microsoft.UI.Xaml.Controls.ExpandDirection");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_154_Expander_ExpandDirection;
					xamlMember.Setter = set_154_Expander_ExpandDirection;
					break;

				case "Microsoft.UI.Xaml.Controls.Expander.HeaderTemplate":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_155_Expander_HeaderTemplate;
					xamlMember.Setter = set_155_Expander_HeaderTemplate;
					break;

				case "Microsoft.UI.Xaml.Controls.Expander.HeaderTemplateSelector":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_156_Expander_HeaderTemplateSelector;
					xamlMember.Setter = set_156_Expander_HeaderTemplateSelector;
					break;

				case "Microsoft.UI.Xaml.Controls.Expander.TemplateSettings":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ExpanderTemplateSettings");
					xamlMember.Getter = get_157_Expander_TemplateSettings;
					xamlMember.SetIsReadOnly();
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.Content":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Content", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_158_SettingsExpander_Content;
					xamlMember.Setter = set_158_SettingsExpander_Content;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.Header":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_159_SettingsExpander_Header;
					xamlMember.Setter = set_159_SettingsExpander_Header;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.Description":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Description", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_160_SettingsExpander_Description;
					xamlMember.Setter = set_160_SettingsExpander_Description;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.IsExpanded":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_161_SettingsExpander_IsExpanded;
					xamlMember.Setter = set_161_SettingsExpander_IsExpanded;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.HeaderIcon":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderIcon", "Microsoft.UI.Xaml.Controls.IconElement");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_162_SettingsExpander_HeaderIcon;
					xamlMember.Setter = set_162_SettingsExpander_HeaderIcon;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.Items":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Items", "System.Collections.Generic.IList`1<Object>");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_163_SettingsExpander_Items;
					xamlMember.Setter = set_163_SettingsExpander_Items;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.ItemsSource":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemsSource", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_164_SettingsExpander_ItemsSource;
					xamlMember.Setter = set_164_SettingsExpander_ItemsSource;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.ItemTemplate":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemTemplate", "Object");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_165_SettingsExpander_ItemTemplate;
					xamlMember.Setter = set_165_SettingsExpander_ItemTemplate;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.ItemContainerStyleSelector":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemContainerStyleSelector", "Microsoft.UI.Xaml.Controls.StyleSelector");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_166_SettingsExpander_ItemContainerStyleSelector;
					xamlMember.Setter = set_166_SettingsExpander_ItemContainerStyleSelector;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.ItemsHeader":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemsHeader", "Microsoft.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_167_SettingsExpander_ItemsHeader;
					xamlMember.Setter = set_167_SettingsExpander_ItemsHeader;
					break;

                case "CommunityToolkit.Labs.WinUI.SettingsExpander.ItemsFooter":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.Labs.WinUI.SettingsExpander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemsFooter", "Microsoft.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_168_SettingsExpander_ItemsFooter;
					xamlMember.Setter = set_168_SettingsExpander_ItemsFooter;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.SpinButtonPlacementMode":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SpinButtonPlacementMode", "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_169_NumberBox_SpinButtonPlacementMode;
					xamlMember.Setter = set_169_NumberBox_SpinButtonPlacementMode;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.Minimum":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Minimum", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_170_NumberBox_Minimum;
					xamlMember.Setter = set_170_NumberBox_Minimum;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.Maximum":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Maximum", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_171_NumberBox_Maximum;
					xamlMember.Setter = set_171_NumberBox_Maximum;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.Value":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Value", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_172_NumberBox_Value;
					xamlMember.Setter = set_172_NumberBox_Value;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.AcceptsExpression":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AcceptsExpression", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_173_NumberBox_AcceptsExpression;
					xamlMember.Setter = set_173_NumberBox_AcceptsExpression;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.Description":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Description", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_174_NumberBox_Description;
					xamlMember.Setter = set_174_NumberBox_Description;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.Header":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_175_NumberBox_Header;
					xamlMember.Setter = set_175_NumberBox_Header;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.HeaderTemplate":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_176_NumberBox_HeaderTemplate;
					xamlMember.Setter = set_176_NumberBox_HeaderTemplate;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.IsWrapEnabled":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsWrapEnabled", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_177_NumberBox_IsWrapEnabled;
					xamlMember.Setter = set_177_NumberBox_IsWrapEnabled;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.LargeChange":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "LargeChange", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_178_NumberBox_LargeChange;
					xamlMember.Setter = set_178_NumberBox_LargeChange;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.NumberFormatter":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "NumberFormatter", "Windows.Globalization.NumberFormatting.INumberFormatter2");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_179_NumberBox_NumberFormatter;
					xamlMember.Setter = set_179_NumberBox_NumberFormatter;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.PlaceholderText":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PlaceholderText", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_180_NumberBox_PlaceholderText;
					xamlMember.Setter = set_180_NumberBox_PlaceholderText;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.PreventKeyboardDisplayOnProgrammaticFocus":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PreventKeyboardDisplayOnProgrammaticFocus", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_181_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
					xamlMember.Setter = set_181_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionFlyout":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectionFlyout", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_182_NumberBox_SelectionFlyout;
					xamlMember.Setter = set_182_NumberBox_SelectionFlyout;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionHighlightColor":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectionHighlightColor", "Microsoft.UI.Xaml.Media.SolidColorBrush");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_183_NumberBox_SelectionHighlightColor;
					xamlMember.Setter = set_183_NumberBox_SelectionHighlightColor;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.SmallChange":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SmallChange", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_184_NumberBox_SmallChange;
					xamlMember.Setter = set_184_NumberBox_SmallChange;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.Text":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Text", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_185_NumberBox_Text;
					xamlMember.Setter = set_185_NumberBox_Text;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.TextReadingOrder":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TextReadingOrder", "Microsoft.UI.Xaml.TextReadingOrder");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_186_NumberBox_TextReadingOrder;
					xamlMember.Setter = set_186_NumberBox_TextReadingOrder;
					break;

				case "Microsoft.UI.Xaml.Controls.NumberBox.ValidationMode":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ValidationMode", "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_187_NumberBox_ValidationMode;
					xamlMember.Setter = set_187_NumberBox_ValidationMode;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter.SystemValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SystemValue", "Object");
					xamlMember.Getter = get_188_RoleToObjectConverter_SystemValue;
					xamlMember.Setter = set_188_RoleToObjectConverter_SystemValue;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter.HumanValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HumanValue", "Object");
					xamlMember.Getter = get_189_RoleToObjectConverter_HumanValue;
					xamlMember.Setter = set_189_RoleToObjectConverter_HumanValue;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter.AgentValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AgentValue", "Object");
					xamlMember.Getter = get_190_RoleToObjectConverter_AgentValue;
					xamlMember.Setter = set_190_RoleToObjectConverter_AgentValue;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter.DefaultValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.RoleToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "DefaultValue", "Object");
					xamlMember.Getter = get_191_RoleToObjectConverter_DefaultValue;
					xamlMember.Setter = set_191_RoleToObjectConverter_DefaultValue;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.Title":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Title", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_192_TeachingTip_Title;
					xamlMember.Setter = set_192_TeachingTip_Title;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.Subtitle":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Subtitle", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_193_TeachingTip_Subtitle;
					xamlMember.Setter = set_193_TeachingTip_Subtitle;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.PreferredPlacement":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PreferredPlacement", "Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_194_TeachingTip_PreferredPlacement;
					xamlMember.Setter = set_194_TeachingTip_PreferredPlacement;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.IsLightDismissEnabled":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsLightDismissEnabled", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_195_TeachingTip_IsLightDismissEnabled;
					xamlMember.Setter = set_195_TeachingTip_IsLightDismissEnabled;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.Target":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Target", "Microsoft.UI.Xaml.FrameworkElement");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_196_TeachingTip_Target;
					xamlMember.Setter = set_196_TeachingTip_Target;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.IsOpen":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsOpen", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_197_TeachingTip_IsOpen;
					xamlMember.Setter = set_197_TeachingTip_IsOpen;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.IconSource":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IconSource", "Microsoft.UI.Xaml.Controls.IconSource");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_198_TeachingTip_IconSource;
					xamlMember.Setter = set_198_TeachingTip_IconSource;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.ActionButtonCommand":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ActionButtonCommand", "System.Windows.Input.ICommand");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_199_TeachingTip_ActionButtonCommand;
					xamlMember.Setter = set_199_TeachingTip_ActionButtonCommand;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.ActionButtonCommandParameter":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ActionButtonCommandParameter", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_200_TeachingTip_ActionButtonCommandParameter;
					xamlMember.Setter = set_200_TeachingTip_ActionButtonCommandParameter;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.ActionButtonContent":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ActionButtonContent", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_201_TeachingTip_ActionButtonContent;
					xamlMember.Setter = set_201_TeachingTip_ActionButtonContent;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.ActionButtonStyle":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ActionButtonStyle", "Microsoft.UI.Xaml.Style");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_202_TeachingTip_ActionButtonStyle;
					xamlMember.Setter = set_202_TeachingTip_ActionButtonStyle;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.CloseButtonCommand":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonCommand", "System.Windows.Input.ICommand");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_203_TeachingTip_CloseButtonCommand;
					xamlMember.Setter = set_203_TeachingTip_CloseButtonCommand;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.CloseButtonCommandParameter":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonCommandParameter", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_204_TeachingTip_CloseButtonCommandParameter;
					xamlMember.Setter = set_204_TeachingTip_CloseButtonCommandParameter;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.CloseButtonContent":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonContent", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_205_TeachingTip_CloseButtonContent;
					xamlMember.Setter = set_205_TeachingTip_CloseButtonContent;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.CloseButtonStyle":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonStyle", "Microsoft.UI.Xaml.Style");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_206_TeachingTip_CloseButtonStyle;
					xamlMember.Setter = set_206_TeachingTip_CloseButtonStyle;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.HeroContent":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeroContent", "Microsoft.UI.Xaml.UIElement");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_207_TeachingTip_HeroContent;
					xamlMember.Setter = set_207_TeachingTip_HeroContent;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.HeroContentPlacement":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeroContentPlacement", "Microsoft.UI.Xaml.Controls.TeachingTipHeroContentPlacementMode");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_208_TeachingTip_HeroContentPlacement;
					xamlMember.Setter = set_208_TeachingTip_HeroContentPlacement;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.PlacementMargin":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PlacementMargin", "Microsoft.UI.Xaml.Thickness");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_209_TeachingTip_PlacementMargin;
					xamlMember.Setter = set_209_TeachingTip_PlacementMargin;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.ShouldConstrainToRootBounds":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ShouldConstrainToRootBounds", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_210_TeachingTip_ShouldConstrainToRootBounds;
					xamlMember.Setter = set_210_TeachingTip_ShouldConstrainToRootBounds;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.TailVisibility":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TailVisibility", "Microsoft.UI.Xaml.Controls.TeachingTipTailVisibility");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_211_TeachingTip_TailVisibility;
					xamlMember.Setter = set_211_TeachingTip_TailVisibility;
					break;

				case "Microsoft.UI.Xaml.Controls.TeachingTip.TemplateSettings":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TeachingTip");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.TeachingTipTemplateSettings");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_212_TeachingTip_TemplateSettings;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.ProgressRing.IsIndeterminate":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsIndeterminate", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_213_ProgressRing_IsIndeterminate;
					xamlMember.Setter = set_213_ProgressRing_IsIndeterminate;
					break;

				case "Microsoft.UI.Xaml.Controls.ProgressRing.IsActive":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsActive", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_214_ProgressRing_IsActive;
					xamlMember.Setter = set_214_ProgressRing_IsActive;
					break;

				case "Microsoft.UI.Xaml.Controls.ProgressRing.Maximum":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Maximum", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_215_ProgressRing_Maximum;
					xamlMember.Setter = set_215_ProgressRing_Maximum;
					break;

				case "Microsoft.UI.Xaml.Controls.ProgressRing.Minimum":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Minimum", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_216_ProgressRing_Minimum;
					xamlMember.Setter = set_216_ProgressRing_Minimum;
					break;

				case "Microsoft.UI.Xaml.Controls.ProgressRing.TemplateSettings":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings");
					xamlMember.Getter = get_217_ProgressRing_TemplateSettings;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.ProgressRing.Value":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Value", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_218_ProgressRing_Value;
					xamlMember.Setter = set_218_ProgressRing_Value;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToVisibilityConverter.TrueValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToVisibilityConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TrueValue", "Microsoft.UI.Xaml.Visibility");
					xamlMember.Getter = get_219_BoolToVisibilityConverter_TrueValue;
					xamlMember.Setter = set_219_BoolToVisibilityConverter_TrueValue;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToVisibilityConverter.FalseValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToVisibilityConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FalseValue", "Microsoft.UI.Xaml.Visibility");
					xamlMember.Getter = get_220_BoolToVisibilityConverter_FalseValue;
					xamlMember.Setter = set_220_BoolToVisibilityConverter_FalseValue;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToVisibilityConverter.NullValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.BoolToVisibilityConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "NullValue", "Microsoft.UI.Xaml.Visibility");
					xamlMember.Getter = get_221_BoolToVisibilityConverter_NullValue;
					xamlMember.Setter = set_221_BoolToVisibilityConverter_NullValue;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.IsBackButtonVisible":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsBackButtonVisible", "Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_222_NavigationView_IsBackButtonVisible;
					xamlMember.Setter = set_222_NavigationView_IsBackButtonVisible;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.IsBackEnabled":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsBackEnabled", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_223_NavigationView_IsBackEnabled;
					xamlMember.Setter = set_223_NavigationView_IsBackEnabled;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneOpen":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsPaneOpen", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_224_NavigationView_IsPaneOpen;
					xamlMember.Setter = set_224_NavigationView_IsPaneOpen;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.IsSettingsVisible":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsSettingsVisible", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_225_NavigationView_IsSettingsVisible;
					xamlMember.Setter = set_225_NavigationView_IsSettingsVisible;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.IsTitleBarAutoPaddingEnabled":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsTitleBarAutoPaddingEnabled", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_226_NavigationView_IsTitleBarAutoPaddingEnabled;
					xamlMember.Setter = set_226_NavigationView_IsTitleBarAutoPaddingEnabled;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.SelectedItem":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedItem", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_227_NavigationView_SelectedItem;
					xamlMember.Setter = set_227_NavigationView_SelectedItem;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.PaneHeader":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneHeader", "Microsoft.UI.Xaml.UIElement");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_228_NavigationView_PaneHeader;
					xamlMember.Setter = set_228_NavigationView_PaneHeader;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.AutoSuggestBox":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AutoSuggestBox", "Microsoft.UI.Xaml.Controls.AutoSuggestBox");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_229_NavigationView_AutoSuggestBox;
					xamlMember.Setter = set_229_NavigationView_AutoSuggestBox;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.PaneCustomContent":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneCustomContent", "Microsoft.UI.Xaml.UIElement");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_230_NavigationView_PaneCustomContent;
					xamlMember.Setter = set_230_NavigationView_PaneCustomContent;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.PaneFooter":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneFooter", "Microsoft.UI.Xaml.UIElement");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_231_NavigationView_PaneFooter;
					xamlMember.Setter = set_231_NavigationView_PaneFooter;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.AlwaysShowHeader":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AlwaysShowHeader", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_232_NavigationView_AlwaysShowHeader;
					xamlMember.Setter = set_232_NavigationView_AlwaysShowHeader;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.CompactModeThresholdWidth":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CompactModeThresholdWidth", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_233_NavigationView_CompactModeThresholdWidth;
					xamlMember.Setter = set_233_NavigationView_CompactModeThresholdWidth;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.CompactPaneLength":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CompactPaneLength", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_234_NavigationView_CompactPaneLength;
					xamlMember.Setter = set_234_NavigationView_CompactPaneLength;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.ContentOverlay":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ContentOverlay", "Microsoft.UI.Xaml.UIElement");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_235_NavigationView_ContentOverlay;
					xamlMember.Setter = set_235_NavigationView_ContentOverlay;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.DisplayMode":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "DisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_236_NavigationView_DisplayMode;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.ExpandedModeThresholdWidth":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ExpandedModeThresholdWidth", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_237_NavigationView_ExpandedModeThresholdWidth;
					xamlMember.Setter = set_237_NavigationView_ExpandedModeThresholdWidth;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.FooterMenuItems":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FooterMenuItems", "System.Collections.Generic.IList`1<Object>");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_238_NavigationView_FooterMenuItems;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.FooterMenuItemsSource":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FooterMenuItemsSource", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_239_NavigationView_FooterMenuItemsSource;
					xamlMember.Setter = set_239_NavigationView_FooterMenuItemsSource;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.Header":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_240_NavigationView_Header;
					xamlMember.Setter = set_240_NavigationView_Header;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.HeaderTemplate":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_241_NavigationView_HeaderTemplate;
					xamlMember.Setter = set_241_NavigationView_HeaderTemplate;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneToggleButtonVisible":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsPaneToggleButtonVisible", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_242_NavigationView_IsPaneToggleButtonVisible;
					xamlMember.Setter = set_242_NavigationView_IsPaneToggleButtonVisible;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneVisible":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsPaneVisible", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_243_NavigationView_IsPaneVisible;
					xamlMember.Setter = set_243_NavigationView_IsPaneVisible;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyle":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemContainerStyle", "Microsoft.UI.Xaml.Style");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_244_NavigationView_MenuItemContainerStyle;
					xamlMember.Setter = set_244_NavigationView_MenuItemContainerStyle;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyleSelector":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemContainerStyleSelector", "Microsoft.UI.Xaml.Controls.StyleSelector");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_245_NavigationView_MenuItemContainerStyleSelector;
					xamlMember.Setter = set_245_NavigationView_MenuItemContainerStyleSelector;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplate":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemTemplate", "Microsoft.UI.Xaml.DataTemplate");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_246_NavigationView_MenuItemTemplate;
					xamlMember.Setter = set_246_NavigationView_MenuItemTemplate;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplateSelector":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_247_NavigationView_MenuItemTemplateSelector;
					xamlMember.Setter = set_247_NavigationView_MenuItemTemplateSelector;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItems":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_248_NavigationView_MenuItems;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemsSource":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemsSource", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_249_NavigationView_MenuItemsSource;
					xamlMember.Setter = set_249_NavigationView_MenuItemsSource;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.OpenPaneLength":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "OpenPaneLength", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_250_NavigationView_OpenPaneLength;
					xamlMember.Setter = set_250_NavigationView_OpenPaneLength;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.OverflowLabelMode":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "OverflowLabelMode", "Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_251_NavigationView_OverflowLabelMode;
					xamlMember.Setter = set_251_NavigationView_OverflowLabelMode;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.PaneDisplayMode":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneDisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_252_NavigationView_PaneDisplayMode;
					xamlMember.Setter = set_252_NavigationView_PaneDisplayMode;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.PaneTitle":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneTitle", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_253_NavigationView_PaneTitle;
					xamlMember.Setter = set_253_NavigationView_PaneTitle;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.PaneToggleButtonStyle":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneToggleButtonStyle", "Microsoft.UI.Xaml.Style");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_254_NavigationView_PaneToggleButtonStyle;
					xamlMember.Setter = set_254_NavigationView_PaneToggleButtonStyle;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.SelectionFollowsFocus":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectionFollowsFocus", "Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_255_NavigationView_SelectionFollowsFocus;
					xamlMember.Setter = set_255_NavigationView_SelectionFollowsFocus;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.SettingsItem":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SettingsItem", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_256_NavigationView_SettingsItem;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.ShoulderNavigationEnabled":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ShoulderNavigationEnabled", "Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_257_NavigationView_ShoulderNavigationEnabled;
					xamlMember.Setter = set_257_NavigationView_ShoulderNavigationEnabled;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationView.TemplateSettings":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_258_NavigationView_TemplateSettings;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.Content":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Content", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_259_InfoBar_Content;
					xamlMember.Setter = set_259_InfoBar_Content;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.IsOpen":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsOpen", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_260_InfoBar_IsOpen;
					xamlMember.Setter = set_260_InfoBar_IsOpen;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.Title":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Title", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_261_InfoBar_Title;
					xamlMember.Setter = set_261_InfoBar_Title;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.Message":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Message", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_262_InfoBar_Message;
					xamlMember.Setter = set_262_InfoBar_Message;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.Severity":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Severity", "Microsoft.UI.Xaml.Controls.InfoBarSeverity");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_263_InfoBar_Severity;
					xamlMember.Setter = set_263_InfoBar_Severity;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.ActionButton":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ActionButton", "Microsoft.UI.Xaml.Controls.Primitives.ButtonBase");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_264_InfoBar_ActionButton;
					xamlMember.Setter = set_264_InfoBar_ActionButton;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonCommand":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonCommand", "System.Windows.Input.ICommand");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_265_InfoBar_CloseButtonCommand;
					xamlMember.Setter = set_265_InfoBar_CloseButtonCommand;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonCommandParameter":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonCommandParameter", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_266_InfoBar_CloseButtonCommandParameter;
					xamlMember.Setter = set_266_InfoBar_CloseButtonCommandParameter;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonStyle":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonStyle", "Microsoft.UI.Xaml.Style");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_267_InfoBar_CloseButtonStyle;
					xamlMember.Setter = set_267_InfoBar_CloseButtonStyle;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.ContentTemplate":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ContentTemplate", "Microsoft.UI.Xaml.DataTemplate");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_268_InfoBar_ContentTemplate;
					xamlMember.Setter = set_268_InfoBar_ContentTemplate;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.IconSource":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IconSource", "Microsoft.UI.Xaml.Controls.IconSource");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_269_InfoBar_IconSource;
					xamlMember.Setter = set_269_InfoBar_IconSource;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.IsClosable":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsClosable", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_270_InfoBar_IsClosable;
					xamlMember.Setter = set_270_InfoBar_IsClosable;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.IsIconVisible":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsIconVisible", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_271_InfoBar_IsIconVisible;
					xamlMember.Setter = set_271_InfoBar_IsIconVisible;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBar.TemplateSettings":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_272_InfoBar_TemplateSettings;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBadge.Value":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBadge");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Value", "Int32");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_273_InfoBadge_Value;
					xamlMember.Setter = set_273_InfoBadge_Value;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBadge.IconSource":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBadge");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IconSource", "Microsoft.UI.Xaml.Controls.IconSource");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_274_InfoBadge_IconSource;
					xamlMember.Setter = set_274_InfoBadge_IconSource;
					break;

				case "Microsoft.UI.Xaml.Controls.InfoBadge.TemplateSettings":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBadge");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.InfoBadgeTemplateSettings");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_275_InfoBadge_TemplateSettings;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.Icon":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Icon", "Microsoft.UI.Xaml.Controls.IconElement");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_276_NavigationViewItem_Icon;
					xamlMember.Setter = set_276_NavigationViewItem_Icon;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.CompactPaneLength":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CompactPaneLength", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_277_NavigationViewItem_CompactPaneLength;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.HasUnrealizedChildren":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HasUnrealizedChildren", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_278_NavigationViewItem_HasUnrealizedChildren;
					xamlMember.Setter = set_278_NavigationViewItem_HasUnrealizedChildren;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.InfoBadge":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InfoBadge", "Microsoft.UI.Xaml.Controls.InfoBadge");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_279_NavigationViewItem_InfoBadge;
					xamlMember.Setter = set_279_NavigationViewItem_InfoBadge;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.IsChildSelected":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsChildSelected", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_280_NavigationViewItem_IsChildSelected;
					xamlMember.Setter = set_280_NavigationViewItem_IsChildSelected;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.IsExpanded":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsExpanded", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_281_NavigationViewItem_IsExpanded;
					xamlMember.Setter = set_281_NavigationViewItem_IsExpanded;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.MenuItems":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_282_NavigationViewItem_MenuItems;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.MenuItemsSource":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemsSource", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_283_NavigationViewItem_MenuItemsSource;
					xamlMember.Setter = set_283_NavigationViewItem_MenuItemsSource;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItem.SelectsOnInvoked":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectsOnInvoked", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_284_NavigationViewItem_SelectsOnInvoked;
					xamlMember.Setter = set_284_NavigationViewItem_SelectsOnInvoked;
					break;

				case "Microsoft.UI.Xaml.Controls.NavigationViewItemBase.IsSelected":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsSelected", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_285_NavigationViewItemBase_IsSelected;
					xamlMember.Setter = set_285_NavigationViewItemBase_IsSelected;
					break;
				case "Uno.Extensions.Navigation.UI.Region.Attached":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Extensions.Navigation.UI.Region");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Attached", "Boolean");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_286_Region_Attached;
					xamlMember.Setter = set_286_Region_Attached;
					break;

				case "Uno.Extensions.Navigation.UI.Region.Name":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Extensions.Navigation.UI.Region");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Name", "String");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.FrameworkElement");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_287_Region_Name;
					xamlMember.Setter = set_287_Region_Name;
					break;

				case "Uno.Extensions.Navigation.UI.Region.Instance":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Extensions.Navigation.UI.Region");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Instance", "Uno.Extensions.Navigation.Regions.IRegion");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_288_Region_Instance;
					xamlMember.Setter = set_288_Region_Instance;
					break;

				case "Uno.Extensions.Navigation.UI.Region.Parent":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Extensions.Navigation.UI.Region");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Parent", "Microsoft.UI.Xaml.FrameworkElement");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_289_Region_Parent;
					xamlMember.Setter = set_289_Region_Parent;
					break;

				case "Uno.Extensions.Navigation.UI.Region.Navigator":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Extensions.Navigation.UI.Region");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Navigator", "String");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.FrameworkElement");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_290_Region_Navigator;
					xamlMember.Setter = set_290_Region_Navigator;
					break;

				case "Uno.Extensions.Navigation.UI.Region.ServiceProvider":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Extensions.Navigation.UI.Region");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ServiceProvider", "System.IServiceProvider");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_291_Region_ServiceProvider;
					xamlMember.Setter = set_291_Region_ServiceProvider;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ChatView.ViewModel":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Views.ChatView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ViewModel", "Evtanix.DesktopAssistant.Client.Gui.ViewModels.ChatViewModel");
					xamlMember.Getter = get_292_ChatView_ViewModel;
					xamlMember.SetIsReadOnly();
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.TemplateSelectors.ExternalModelConfiguratorItemTemplateSelector.ModelProviderTemplate":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.TemplateSelectors.ExternalModelConfiguratorItemTemplateSelector");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ModelProviderTemplate", "Microsoft.UI.Xaml.DataTemplate");
					xamlMember.Getter = get_293_ExternalModelConfiguratorItemTemplateSelector_ModelProviderTemplate;
					xamlMember.Setter = set_293_ExternalModelConfiguratorItemTemplateSelector_ModelProviderTemplate;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.TemplateSelectors.ExternalModelConfiguratorItemTemplateSelector.ModelTemplate":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.TemplateSelectors.ExternalModelConfiguratorItemTemplateSelector");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ModelTemplate", "Microsoft.UI.Xaml.DataTemplate");
					xamlMember.Getter = get_294_ExternalModelConfiguratorItemTemplateSelector_ModelTemplate;
					xamlMember.Setter = set_294_ExternalModelConfiguratorItemTemplateSelector_ModelTemplate;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.ItemsSource":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ItemsSource", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_295_TreeViewItem_ItemsSource;
					xamlMember.Setter = set_295_TreeViewItem_ItemsSource;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.IsExpanded":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsExpanded", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_296_TreeViewItem_IsExpanded;
					xamlMember.Setter = set_296_TreeViewItem_IsExpanded;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.CollapsedGlyph":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CollapsedGlyph", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_297_TreeViewItem_CollapsedGlyph;
					xamlMember.Setter = set_297_TreeViewItem_CollapsedGlyph;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.ExpandedGlyph":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ExpandedGlyph", "String");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_298_TreeViewItem_ExpandedGlyph;
					xamlMember.Setter = set_298_TreeViewItem_ExpandedGlyph;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.GlyphBrush":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "GlyphBrush", "Microsoft.UI.Xaml.Media.Brush");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_299_TreeViewItem_GlyphBrush;
					xamlMember.Setter = set_299_TreeViewItem_GlyphBrush;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.GlyphOpacity":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "GlyphOpacity", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_300_TreeViewItem_GlyphOpacity;
					xamlMember.Setter = set_300_TreeViewItem_GlyphOpacity;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.GlyphSize":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "GlyphSize", "Double");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_301_TreeViewItem_GlyphSize;
					xamlMember.Setter = set_301_TreeViewItem_GlyphSize;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.HasUnrealizedChildren":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HasUnrealizedChildren", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_302_TreeViewItem_HasUnrealizedChildren;
					xamlMember.Setter = set_302_TreeViewItem_HasUnrealizedChildren;
					break;

				case "Microsoft.UI.Xaml.Controls.TreeViewItem.TreeViewItemTemplateSettings":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TreeViewItemTemplateSettings", "Microsoft.UI.Xaml.Controls.TreeViewItemTemplateSettings");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_303_TreeViewItem_TreeViewItemTemplateSettings;
					xamlMember.SetIsReadOnly();
					break;

				case "CommunityToolkit.WinUI.UI.EnumValuesExtension.Type":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.EnumValuesExtension");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Type", "System.Type");
					xamlMember.Getter = get_304_EnumValuesExtension_Type;
					xamlMember.Setter = set_304_EnumValuesExtension_Type;
					break;

				case "CommunityToolkit.WinUI.UI.TextBoxExtensions.Regex":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.TextBoxExtensions");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Regex", "String");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.TextBox");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_305_TextBoxExtensions_Regex;
					xamlMember.Setter = set_305_TextBoxExtensions_Regex;
					break;

				case "CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationMode":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.TextBoxExtensions");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ValidationMode", "CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationMode");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.TextBox");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_306_TextBoxExtensions_ValidationMode;
					xamlMember.Setter = set_306_TextBoxExtensions_ValidationMode;
					break;

				case "CommunityToolkit.WinUI.UI.TextBoxExtensions.Mask":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.TextBoxExtensions");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Mask", "String");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.TextBox");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_307_TextBoxExtensions_Mask;
					xamlMember.Setter = set_307_TextBoxExtensions_Mask;
					break;

				case "CommunityToolkit.WinUI.UI.TextBoxExtensions.MaskPlaceholder":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.TextBoxExtensions");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MaskPlaceholder", "String");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.TextBox");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_308_TextBoxExtensions_MaskPlaceholder;
					xamlMember.Setter = set_308_TextBoxExtensions_MaskPlaceholder;
					break;
				case "CommunityToolkit.WinUI.UI.TextBoxExtensions.CustomMask":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.TextBoxExtensions");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CustomMask", "String");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.TextBox");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_309_TextBoxExtensions_CustomMask;
					xamlMember.Setter = set_309_TextBoxExtensions_CustomMask;
					break;

				case "CommunityToolkit.WinUI.UI.TextBoxExtensions.IsValid":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.TextBoxExtensions");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsValid", "Boolean");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.TextBox");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_310_TextBoxExtensions_IsValid;
					xamlMember.Setter = set_310_TextBoxExtensions_IsValid;
					break;

				case "CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationType":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.TextBoxExtensions");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ValidationType", "CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationType");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.TextBox");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_311_TextBoxExtensions_ValidationType;
					xamlMember.Setter = set_311_TextBoxExtensions_ValidationType;
					break;

				case "CommunityToolkit.WinUI.UI.TextBoxExtensions.SurfaceDialOptions":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.TextBoxExtensions");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SurfaceDialOptions", "CommunityToolkit.WinUI.UI.SurfaceDialOptions");
					xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.TextBox");
					xamlMember.SetIsAttachable();
					xamlMember.Getter = get_312_TextBoxExtensions_SurfaceDialOptions;
					xamlMember.Setter = set_312_TextBoxExtensions_SurfaceDialOptions;
					break;

				case "Microsoft.UI.Xaml.Controls.WebView2.Source":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Source", "System.Uri");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_313_WebView2_Source;
					xamlMember.Setter = set_313_WebView2_Source;
					break;

				case "Microsoft.UI.Xaml.Controls.WebView2.CanGoBack":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CanGoBack", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_314_WebView2_CanGoBack;
					xamlMember.Setter = set_314_WebView2_CanGoBack;
					break;

				case "Microsoft.UI.Xaml.Controls.WebView2.CanGoForward":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CanGoForward", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_315_WebView2_CanGoForward;
					xamlMember.Setter = set_315_WebView2_CanGoForward;
					break;

				case "Microsoft.UI.Xaml.Controls.WebView2.CoreWebView2":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CoreWebView2", "Microsoft.Web.WebView2.Core.CoreWebView2");
					xamlMember.Getter = get_316_WebView2_CoreWebView2;
					xamlMember.SetIsReadOnly();
					break;

				case "Microsoft.UI.Xaml.Controls.WebView2.DefaultBackgroundColor":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "DefaultBackgroundColor", "Windows.UI.Color");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_317_WebView2_DefaultBackgroundColor;
					xamlMember.Setter = set_317_WebView2_DefaultBackgroundColor;
					break;

				case "Uno.Toolkit.UI.LoadingView.LoadingContentTemplate":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.LoadingView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "LoadingContentTemplate", "Microsoft.UI.Xaml.DataTemplate");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_318_LoadingView_LoadingContentTemplate;
					xamlMember.Setter = set_318_LoadingView_LoadingContentTemplate;
					break;

				case "Uno.Toolkit.UI.ExtendedSplashScreen.Platforms":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.ExtendedSplashScreen");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Platforms", "Uno.Toolkit.UI.SplashScreenPlatform");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_319_ExtendedSplashScreen_Platforms;
					xamlMember.Setter = set_319_ExtendedSplashScreen_Platforms;
					break;

				case "Uno.Toolkit.UI.ExtendedSplashScreen.SplashScreen":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.ExtendedSplashScreen");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SplashScreen", "Windows.ApplicationModel.Activation.SplashScreen");
					xamlMember.Getter = get_320_ExtendedSplashScreen_SplashScreen;
					xamlMember.Setter = set_320_ExtendedSplashScreen_SplashScreen;
					break;

				case "Uno.Toolkit.UI.ExtendedSplashScreen.Window":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.ExtendedSplashScreen");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Window", "Microsoft.UI.Xaml.Window");
					xamlMember.Getter = get_321_ExtendedSplashScreen_Window;
					xamlMember.Setter = set_321_ExtendedSplashScreen_Window;
					break;

				case "Uno.Toolkit.UI.ExtendedSplashScreen.SplashIsEnabled":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.ExtendedSplashScreen");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SplashIsEnabled", "Boolean");
					xamlMember.Getter = get_322_ExtendedSplashScreen_SplashIsEnabled;
					xamlMember.SetIsReadOnly();
					break;

				case "Uno.Toolkit.UI.LoadingView.UseTransitions":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.LoadingView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "UseTransitions", "Boolean");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_323_LoadingView_UseTransitions;
					xamlMember.Setter = set_323_LoadingView_UseTransitions;
					break;

				case "Uno.Toolkit.UI.LoadingView.Source":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.LoadingView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Source", "Uno.Toolkit.ILoadable");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_324_LoadingView_Source;
					xamlMember.Setter = set_324_LoadingView_Source;
					break;

				case "Uno.Toolkit.UI.LoadingView.LoadingContent":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.LoadingView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "LoadingContent", "Object");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_325_LoadingView_LoadingContent;
					xamlMember.Setter = set_325_LoadingView_LoadingContent;
					break;

				case "Uno.Toolkit.UI.LoadingView.LoadingContentTemplateSelector":
					userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Uno.Toolkit.UI.LoadingView");
					xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "LoadingContentTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
					xamlMember.SetIsDependencyProperty();
					xamlMember.Getter = get_326_LoadingView_LoadingContentTemplateSelector;
					xamlMember.Setter = set_326_LoadingView_LoadingContentTemplateSelector;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Views.Shell.ContentControl":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Views.Shell");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ContentControl", "Microsoft.UI.Xaml.Controls.ContentControl");
					xamlMember.Getter = get_327_Shell_ContentControl;
					xamlMember.SetIsReadOnly();
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.NaNToObjectConverter.TrueValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.NaNToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TrueValue", "Object");
					xamlMember.Getter = get_328_NaNToObjectConverter_TrueValue;
					xamlMember.Setter = set_328_NaNToObjectConverter_TrueValue;
					break;

                case "Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.NaNToObjectConverter.FalseValue":
                    userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.Uno.Converters.NaNToObjectConverter");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FalseValue", "Object");
					xamlMember.Getter = get_329_NaNToObjectConverter_FalseValue;
					xamlMember.Setter = set_329_NaNToObjectConverter_FalseValue;
					break;

            }
            return xamlMember;
        }
    }
}
