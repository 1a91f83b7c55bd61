using System;
using System.Linq;
using Evtanix.DesktopAssistant.Client.Gui;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Markup;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Client_Gui_Uno_XamlTypeInfo
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal partial class XamlTypeInfoProvider
    {
        private Microsoft.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            XamlSystemBaseType xamlType = null;
            XamlUserType userType;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type type = _typeTable[typeIndex];

            switch (typeIndex)
            {
			case 0:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.ResourceDictionary"));
				userType.Activator = Activate_0_XamlControlsResources;
				userType.DictionaryAdd = MapAdd_0_XamlControlsResources;
				userType.AddMemberName("UseCompactResources");
				xamlType = userType;
				break;
			case 1:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 2:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 3:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 4:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.ResourceDictionary"));
				userType.Activator = Activate_4_ToolkitResources;
				userType.DictionaryAdd = MapAdd_4_ToolkitResources;
				xamlType = userType;
				break;
			case 5:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_5_AvatarIdToProfilePicture;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 6:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_6_NullToVisibilityConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 7:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
				userType.Activator = Activate_7_SplitButton;
				userType.AddMemberName("Flyout");
				userType.AddMemberName("Command");
				userType.AddMemberName("CommandParameter");
				xamlType = userType;
				break;
			case 8:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 9:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 10:
				userType = new XamlUserType(this, typeName, type, null);
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 11:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
				userType.Activator = Activate_11_PersonPicture;
				userType.AddMemberName("ProfilePicture");
				userType.AddMemberName("DisplayName");
				userType.AddMemberName("BadgeGlyph");
				userType.AddMemberName("BadgeImageSource");
				userType.AddMemberName("BadgeNumber");
				userType.AddMemberName("BadgeText");
				userType.AddMemberName("Contact");
				userType.AddMemberName("Initials");
				userType.AddMemberName("IsGroup");
				userType.AddMemberName("PreferSmallImage");
				userType.AddMemberName("TemplateSettings");
				xamlType = userType;
				break;
			case 12:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 13:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 14:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 15:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 16:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 17:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 18:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 19:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Panel"));
				userType.Activator = Activate_19_WrapPanel;
				userType.AddMemberName("HorizontalSpacing");
				userType.AddMemberName("VerticalSpacing");
				userType.AddMemberName("Orientation");
				userType.AddMemberName("Padding");
				userType.AddMemberName("StretchChild");
				xamlType = userType;
				break;
			case 20:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 21:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 22:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 23:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
				userType.AddMemberName("Left");
				userType.AddMemberName("Top");
				userType.AddMemberName("Right");
				userType.AddMemberName("Bottom");
				xamlType = userType;
				break;
			case 24:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				xamlType = userType;
				break;
			case 25:// CommunityToolkit.WinUI.UI.Controls.StretchChild
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("None", global::CommunityToolkit.WinUI.UI.Controls.StretchChild.None);
				userType.AddEnumValue("Last", global::CommunityToolkit.WinUI.UI.Controls.StretchChild.Last);
				xamlType = userType;
				break;
			case 26:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
				xamlType = userType;
				break;
			case 27:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
				userType.Activator = Activate_27_AvatarSelector;
				userType.AddMemberName("AvatarSource");
				userType.AddMemberName("SelectedAvatar");
				userType.AddMemberName("AddAvatarCommand");
				userType.AddMemberName("UserName");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 28:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 29:
				userType = new XamlUserType(this, typeName, type, null);
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 30:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.BoolToObjectConverter"));
				userType.Activator = Activate_30_BoolToVisibilityConverter;
				xamlType = userType;
				break;
			case 31:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.Activator = Activate_31_BoolToObjectConverter;
				userType.AddMemberName("TrueValue");
				userType.AddMemberName("FalseValue");
				xamlType = userType;
				break;
			case 32:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
				userType.Activator = Activate_32_FileExplorer;
				userType.AddMemberName("RootPath");
				userType.AddMemberName("CurrentPath");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 33:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_33_SingleLineTextConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 34:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
				userType.Activator = Activate_34_TreeView;
				userType.AddMemberName("SelectionMode");
				userType.AddMemberName("ItemTemplate");
				userType.AddMemberName("CanDragItems");
				userType.AddMemberName("CanReorderItems");
				userType.AddMemberName("ItemContainerStyle");
				userType.AddMemberName("ItemContainerStyleSelector");
				userType.AddMemberName("ItemContainerTransitions");
				userType.AddMemberName("ItemTemplateSelector");
				userType.AddMemberName("ItemsSource");
				userType.AddMemberName("RootNodes");
				userType.AddMemberName("SelectedItem");
				userType.AddMemberName("SelectedItems");
				userType.AddMemberName("SelectedNode");
				userType.AddMemberName("SelectedNodes");
				xamlType = userType;
				break;
			case 35:// Microsoft.UI.Xaml.Controls.TreeViewSelectionMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("None", global::Microsoft.UI.Xaml.Controls.TreeViewSelectionMode.None);
				userType.AddEnumValue("Single", global::Microsoft.UI.Xaml.Controls.TreeViewSelectionMode.Single);
				userType.AddEnumValue("Multiple", global::Microsoft.UI.Xaml.Controls.TreeViewSelectionMode.Multiple);
				xamlType = userType;
				break;
			case 36:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 37:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 38:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 39:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 40:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 41:
				userType = new XamlUserType(this, typeName, type, null);
				userType.CollectionAdd = VectorAdd_41_IList;
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 42:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.Activator = Activate_42_TreeViewNode;
				userType.AddMemberName("Children");
				userType.AddMemberName("Content");
				userType.AddMemberName("Depth");
				userType.AddMemberName("HasChildren");
				userType.AddMemberName("HasUnrealizedChildren");
				userType.AddMemberName("IsExpanded");
				userType.AddMemberName("Parent");
				userType.SetIsBindable();
				xamlType = userType;
				break;
			case 43:
				userType = new XamlUserType(this, typeName, type, null);
				userType.CollectionAdd = VectorAdd_43_IList;
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 44:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
				userType.Activator = Activate_44_JsonExplorer;
				userType.AddMemberName("Json");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 45:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.Activator = Activate_45_StringLookupConverter;
				userType.AddMemberName("LookupTable");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 46:
				userType = new XamlUserType(this, typeName, type, null);
				userType.DictionaryAdd = MapAdd_46_IDictionary;
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 47:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_47_TextBlockTooltipConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 48:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.EmptyStringToObjectConverter"));
				userType.Activator = Activate_48_StringVisibilityConverter;
				xamlType = userType;
				break;
			case 49:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.EmptyObjectToObjectConverter"));
				userType.Activator = Activate_49_EmptyStringToObjectConverter;
				xamlType = userType;
				break;
			case 50:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.Activator = Activate_50_EmptyObjectToObjectConverter;
				userType.AddMemberName("NotEmptyValue");
				userType.AddMemberName("EmptyValue");
				xamlType = userType;
				break;
			case 51:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
				userType.Activator = Activate_51_StringSetBuilder;
				userType.AddMemberName("InputListSource");
				userType.AddMemberName("SelectedList");
				userType.AddMemberName("Descriptions");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 52:
				userType = new XamlUserType(this, typeName, type, null);
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 53:
				userType = new XamlUserType(this, typeName, type, null);
				userType.CollectionAdd = VectorAdd_53_ICollection;
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 54:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_54_FactorToPercentageConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 55:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Primitives.ButtonBase"));
				userType.Activator = Activate_55_SettingsCard;
				userType.AddMemberName("HeaderIcon");
				userType.AddMemberName("Description");
				userType.AddMemberName("Header");
				userType.AddMemberName("ContentAlignment");
				userType.AddMemberName("ActionIcon");
				userType.AddMemberName("ActionIconToolTip");
				userType.AddMemberName("IsClickEnabled");
				userType.AddMemberName("IsActionIconVisible");
				xamlType = userType;
				break;
			case 56:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 57:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 58:// CommunityToolkit.Labs.WinUI.ContentAlignment
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Right", global::CommunityToolkit.Labs.WinUI.ContentAlignment.Right);
				userType.AddEnumValue("Left", global::CommunityToolkit.Labs.WinUI.ContentAlignment.Left);
				userType.AddEnumValue("Vertical", global::CommunityToolkit.Labs.WinUI.ContentAlignment.Vertical);
				xamlType = userType;
				break;
			case 59:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
				userType.Activator = Activate_59_MarkdownTextBlock;
				userType.AddMemberName("ParagraphLineHeight");
				userType.AddMemberName("Text");
				userType.AddMemberName("ImageMaxWidth");
				userType.AddMemberName("ImageMaxHeight");
				userType.AddMemberName("ImageStretch");
				userType.AddMemberName("CodeBorderThickness");
				userType.AddMemberName("InlineCodeBorderThickness");
				userType.AddMemberName("InlineCodePadding");
				userType.AddMemberName("InlineCodeMargin");
				userType.AddMemberName("CodeMargin");
				userType.AddMemberName("CodePadding");
				userType.AddMemberName("Header1FontSize");
				userType.AddMemberName("Header1Margin");
				userType.AddMemberName("Header2FontSize");
				userType.AddMemberName("Header2Margin");
				userType.AddMemberName("Header3FontSize");
				userType.AddMemberName("Header3Margin");
				userType.AddMemberName("Header4FontSize");
				userType.AddMemberName("Header4Margin");
				userType.AddMemberName("Header5FontSize");
				userType.AddMemberName("Header5Margin");
				userType.AddMemberName("Header6FontSize");
				userType.AddMemberName("Header6Margin");
				userType.AddMemberName("HorizontalRuleMargin");
				userType.AddMemberName("HorizontalRuleThickness");
				userType.AddMemberName("ListMargin");
				userType.AddMemberName("ListGutterWidth");
				userType.AddMemberName("ListBulletSpacing");
				userType.AddMemberName("ParagraphMargin");
				userType.AddMemberName("QuoteBorderThickness");
				userType.AddMemberName("QuoteMargin");
				userType.AddMemberName("QuotePadding");
				userType.AddMemberName("YamlBorderThickness");
				userType.AddMemberName("TableBorderThickness");
				userType.AddMemberName("TableCellPadding");
				userType.AddMemberName("TableMargin");
				userType.AddMemberName("TextWrapping");
				userType.AddMemberName("UseSyntaxHighlighting");
				userType.AddMemberName("WrapCodeBlock");
				userType.AddMemberName("CodeStyling");
				userType.AddMemberName("IsTextSelectionEnabled");
				userType.AddMemberName("LinkForeground");
				userType.AddMemberName("CodeBackground");
				userType.AddMemberName("CodeBorderBrush");
				userType.AddMemberName("CodeForeground");
				userType.AddMemberName("CodeFontFamily");
				userType.AddMemberName("InlineCodeFontFamily");
				userType.AddMemberName("InlineCodeBackground");
				userType.AddMemberName("InlineCodeForeground");
				userType.AddMemberName("InlineCodeBorderBrush");
				userType.AddMemberName("EmojiFontFamily");
				userType.AddMemberName("Header1FontWeight");
				userType.AddMemberName("Header1Foreground");
				userType.AddMemberName("Header2FontWeight");
				userType.AddMemberName("Header2Foreground");
				userType.AddMemberName("Header3FontWeight");
				userType.AddMemberName("Header3Foreground");
				userType.AddMemberName("Header4FontWeight");
				userType.AddMemberName("Header4Foreground");
				userType.AddMemberName("Header5FontWeight");
				userType.AddMemberName("Header5Foreground");
				userType.AddMemberName("Header6FontWeight");
				userType.AddMemberName("Header6Foreground");
				userType.AddMemberName("HorizontalRuleBrush");
				userType.AddMemberName("QuoteBackground");
				userType.AddMemberName("QuoteBorderBrush");
				userType.AddMemberName("QuoteForeground");
				userType.AddMemberName("TableBorderBrush");
				userType.AddMemberName("YamlBorderBrush");
				userType.AddMemberName("UriPrefix");
				userType.AddMemberName("SchemeList");
				xamlType = userType;
				break;
			case 60:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 61:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 62:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.KeyedCollection`2<String, ColorCode.Styling.Style>"));
				userType.CollectionAdd = VectorAdd_62_StyleDictionary;
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 63:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<ColorCode.Styling.Style>"));
				userType.CollectionAdd = VectorAdd_63_KeyedCollection;
				xamlType = userType;
				break;
			case 64:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_64_Collection;
				userType.CollectionAdd = VectorAdd_64_Collection;
				xamlType = userType;
				break;
			case 65:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.AddMemberName("Background");
				userType.AddMemberName("Foreground");
				userType.AddMemberName("ScopeName");
				userType.AddMemberName("ReferenceName");
				userType.AddMemberName("Italic");
				userType.AddMemberName("Bold");
				xamlType = userType;
				break;
			case 66:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 67:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 68:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 69:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
				userType.Activator = Activate_69_AgentEditorDialog;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 70:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 71:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_71_BoolToObjectConverter;
				userType.AddMemberName("TrueObject");
				userType.AddMemberName("FalseObject");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 72:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.Activator = Activate_72_DoubleToObjectConverter;
				userType.AddMemberName("GreaterThan");
				userType.AddMemberName("TrueValue");
				userType.AddMemberName("FalseValue");
				userType.AddMemberName("NullValue");
				userType.AddMemberName("LessThan");
				xamlType = userType;
				break;
			case 73:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
				userType.Activator = Activate_73_Expander;
				userType.AddMemberName("IsExpanded");
				userType.AddMemberName("Header");
				userType.AddMemberName("ExpandDirection");
				userType.AddMemberName("HeaderTemplate");
				userType.AddMemberName("HeaderTemplateSelector");
				userType.AddMemberName("TemplateSettings");
				xamlType = userType;
				break;
			case 74:// Microsoft.UI.Xaml.Controls.ExpandDirection
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Down", global::Microsoft.UI.Xaml.Controls.ExpandDirection.Down);
				userType.AddEnumValue("Up", global::Microsoft.UI.Xaml.Controls.ExpandDirection.Up);
				xamlType = userType;
				break;
			case 75:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 76:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Button"));
				userType.Activator = Activate_76_DropDownButton;
				xamlType = userType;
				break;
			case 77:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 78:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
				userType.Activator = Activate_78_AgentListView;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 79:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
				userType.Activator = Activate_79_SettingsExpander;
				userType.SetContentPropertyName("CommunityToolkit.Labs.WinUI.SettingsExpander.Content");
				userType.AddMemberName("Content");
				userType.AddMemberName("Header");
				userType.AddMemberName("Description");
				userType.AddMemberName("IsExpanded");
				userType.AddMemberName("HeaderIcon");
				userType.AddMemberName("Items");
				userType.AddMemberName("ItemsSource");
				userType.AddMemberName("ItemTemplate");
				userType.AddMemberName("ItemContainerStyleSelector");
				userType.AddMemberName("ItemsHeader");
				userType.AddMemberName("ItemsFooter");
				xamlType = userType;
				break;
			case 80:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 81:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
				userType.Activator = Activate_81_NumberBox;
				userType.AddMemberName("SpinButtonPlacementMode");
				userType.AddMemberName("Minimum");
				userType.AddMemberName("Maximum");
				userType.AddMemberName("Value");
				userType.AddMemberName("AcceptsExpression");
				userType.AddMemberName("Description");
				userType.AddMemberName("Header");
				userType.AddMemberName("HeaderTemplate");
				userType.AddMemberName("IsWrapEnabled");
				userType.AddMemberName("LargeChange");
				userType.AddMemberName("NumberFormatter");
				userType.AddMemberName("PlaceholderText");
				userType.AddMemberName("PreventKeyboardDisplayOnProgrammaticFocus");
				userType.AddMemberName("SelectionFlyout");
				userType.AddMemberName("SelectionHighlightColor");
				userType.AddMemberName("SmallChange");
				userType.AddMemberName("Text");
				userType.AddMemberName("TextReadingOrder");
				userType.AddMemberName("ValidationMode");
				xamlType = userType;
				break;
			case 82:// Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Hidden", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Hidden);
				userType.AddEnumValue("Compact", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Compact);
				userType.AddEnumValue("Inline", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Inline);
				xamlType = userType;
				break;
			case 83:
				userType = new XamlUserType(this, typeName, type, null);
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 84:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 85:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 86:// Microsoft.UI.Xaml.Controls.NumberBoxValidationMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("InvalidInputOverwritten", global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.InvalidInputOverwritten);
				userType.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.Disabled);
				xamlType = userType;
				break;
			case 87:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
				userType.Activator = Activate_87_ChatRoomConfigurationControl;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 88:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
				userType.Activator = Activate_88_ChatRoomConfigurationEditorDialog;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 89:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_89_DateTimeToStringConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 90:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_90_RoleToProfileInitials;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 91:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_91_StringStartConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 92:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_92_MarkdownPreprocessor;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 93:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_93_RoleToObjectConverter;
				userType.AddMemberName("SystemValue");
				userType.AddMemberName("HumanValue");
				userType.AddMemberName("AgentValue");
				userType.AddMemberName("DefaultValue");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 94:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
				userType.Activator = Activate_94_TeachingTip;
				userType.AddMemberName("Title");
				userType.AddMemberName("Subtitle");
				userType.AddMemberName("PreferredPlacement");
				userType.AddMemberName("IsLightDismissEnabled");
				userType.AddMemberName("Target");
				userType.AddMemberName("IsOpen");
				userType.AddMemberName("IconSource");
				userType.AddMemberName("ActionButtonCommand");
				userType.AddMemberName("ActionButtonCommandParameter");
				userType.AddMemberName("ActionButtonContent");
				userType.AddMemberName("ActionButtonStyle");
				userType.AddMemberName("CloseButtonCommand");
				userType.AddMemberName("CloseButtonCommandParameter");
				userType.AddMemberName("CloseButtonContent");
				userType.AddMemberName("CloseButtonStyle");
				userType.AddMemberName("HeroContent");
				userType.AddMemberName("HeroContentPlacement");
				userType.AddMemberName("PlacementMargin");
				userType.AddMemberName("ShouldConstrainToRootBounds");
				userType.AddMemberName("TailVisibility");
				userType.AddMemberName("TemplateSettings");
				xamlType = userType;
				break;
			case 95:// Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Auto);
				userType.AddEnumValue("Top", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Top);
				userType.AddEnumValue("Bottom", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Bottom);
				userType.AddEnumValue("Left", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Left);
				userType.AddEnumValue("Right", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Right);
				userType.AddEnumValue("TopRight", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.TopRight);
				userType.AddEnumValue("TopLeft", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.TopLeft);
				userType.AddEnumValue("BottomRight", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.BottomRight);
				userType.AddEnumValue("BottomLeft", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.BottomLeft);
				userType.AddEnumValue("LeftTop", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.LeftTop);
				userType.AddEnumValue("LeftBottom", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.LeftBottom);
				userType.AddEnumValue("RightTop", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.RightTop);
				userType.AddEnumValue("RightBottom", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.RightBottom);
				userType.AddEnumValue("Center", global::Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Center);
				xamlType = userType;
				break;
			case 96:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 97:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 98:// Microsoft.UI.Xaml.Controls.TeachingTipHeroContentPlacementMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.TeachingTipHeroContentPlacementMode.Auto);
				userType.AddEnumValue("Top", global::Microsoft.UI.Xaml.Controls.TeachingTipHeroContentPlacementMode.Top);
				userType.AddEnumValue("Bottom", global::Microsoft.UI.Xaml.Controls.TeachingTipHeroContentPlacementMode.Bottom);
				xamlType = userType;
				break;
			case 99:// Microsoft.UI.Xaml.Controls.TeachingTipTailVisibility
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.TeachingTipTailVisibility.Auto);
				userType.AddEnumValue("Visible", global::Microsoft.UI.Xaml.Controls.TeachingTipTailVisibility.Visible);
				userType.AddEnumValue("Collapsed", global::Microsoft.UI.Xaml.Controls.TeachingTipTailVisibility.Collapsed);
				xamlType = userType;
				break;
			case 100:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 101:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
				userType.Activator = Activate_101_ProgressRing;
				userType.AddMemberName("IsIndeterminate");
				userType.AddMemberName("IsActive");
				userType.AddMemberName("Maximum");
				userType.AddMemberName("Minimum");
				userType.AddMemberName("TemplateSettings");
				userType.AddMemberName("Value");
				xamlType = userType;
				break;
			case 102:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 103:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
				userType.Activator = Activate_103_ChatRoomView;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 104:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 105:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.WinUI.UI.Converters.DoubleToObjectConverter"));
				userType.Activator = Activate_105_DoubleToVisibilityConverter;
				xamlType = userType;
				break;
			case 106:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_106_BoolToVisibilityConverter;
				userType.AddMemberName("TrueValue");
				userType.AddMemberName("FalseValue");
				userType.AddMemberName("NullValue");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 107:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 108:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_108_InfoSeverityConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 109:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_109_RoundToIntegerConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 110:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
				userType.Activator = Activate_110_NavigationView;
				userType.AddMemberName("IsBackButtonVisible");
				userType.AddMemberName("IsBackEnabled");
				userType.AddMemberName("IsPaneOpen");
				userType.AddMemberName("IsSettingsVisible");
				userType.AddMemberName("IsTitleBarAutoPaddingEnabled");
				userType.AddMemberName("SelectedItem");
				userType.AddMemberName("PaneHeader");
				userType.AddMemberName("AutoSuggestBox");
				userType.AddMemberName("PaneCustomContent");
				userType.AddMemberName("PaneFooter");
				userType.AddMemberName("AlwaysShowHeader");
				userType.AddMemberName("CompactModeThresholdWidth");
				userType.AddMemberName("CompactPaneLength");
				userType.AddMemberName("ContentOverlay");
				userType.AddMemberName("DisplayMode");
				userType.AddMemberName("ExpandedModeThresholdWidth");
				userType.AddMemberName("FooterMenuItems");
				userType.AddMemberName("FooterMenuItemsSource");
				userType.AddMemberName("Header");
				userType.AddMemberName("HeaderTemplate");
				userType.AddMemberName("IsPaneToggleButtonVisible");
				userType.AddMemberName("IsPaneVisible");
				userType.AddMemberName("MenuItemContainerStyle");
				userType.AddMemberName("MenuItemContainerStyleSelector");
				userType.AddMemberName("MenuItemTemplate");
				userType.AddMemberName("MenuItemTemplateSelector");
				userType.AddMemberName("MenuItems");
				userType.AddMemberName("MenuItemsSource");
				userType.AddMemberName("OpenPaneLength");
				userType.AddMemberName("OverflowLabelMode");
				userType.AddMemberName("PaneDisplayMode");
				userType.AddMemberName("PaneTitle");
				userType.AddMemberName("PaneToggleButtonStyle");
				userType.AddMemberName("SelectionFollowsFocus");
				userType.AddMemberName("SettingsItem");
				userType.AddMemberName("ShoulderNavigationEnabled");
				userType.AddMemberName("TemplateSettings");
				xamlType = userType;
				break;
			case 111:// Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Collapsed", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Collapsed);
				userType.AddEnumValue("Visible", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Visible);
				userType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Auto);
				xamlType = userType;
				break;
			case 112:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 113:// Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Minimal", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Minimal);
				userType.AddEnumValue("Compact", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Compact);
				userType.AddEnumValue("Expanded", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Expanded);
				xamlType = userType;
				break;
			case 114:// Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("MoreLabel", global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.MoreLabel);
				userType.AddEnumValue("NoLabel", global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.NoLabel);
				xamlType = userType;
				break;
			case 115:// Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Auto);
				userType.AddEnumValue("Left", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Left);
				userType.AddEnumValue("Top", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Top);
				userType.AddEnumValue("LeftCompact", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftCompact);
				userType.AddEnumValue("LeftMinimal", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftMinimal);
				xamlType = userType;
				break;
			case 116:// Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Disabled);
				userType.AddEnumValue("Enabled", global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Enabled);
				xamlType = userType;
				break;
			case 117:// Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("WhenSelectionFollowsFocus", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.WhenSelectionFollowsFocus);
				userType.AddEnumValue("Always", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Always);
				userType.AddEnumValue("Never", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Never);
				xamlType = userType;
				break;
			case 118:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 119:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
				userType.Activator = Activate_119_WorkExecutorView;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 120:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
				userType.Activator = Activate_120_InfoBar;
				userType.SetContentPropertyName("Microsoft.UI.Xaml.Controls.InfoBar.Content");
				userType.AddMemberName("Content");
				userType.AddMemberName("IsOpen");
				userType.AddMemberName("Title");
				userType.AddMemberName("Message");
				userType.AddMemberName("Severity");
				userType.AddMemberName("ActionButton");
				userType.AddMemberName("CloseButtonCommand");
				userType.AddMemberName("CloseButtonCommandParameter");
				userType.AddMemberName("CloseButtonStyle");
				userType.AddMemberName("ContentTemplate");
				userType.AddMemberName("IconSource");
				userType.AddMemberName("IsClosable");
				userType.AddMemberName("IsIconVisible");
				userType.AddMemberName("TemplateSettings");
				xamlType = userType;
				break;
			case 121:// Microsoft.UI.Xaml.Controls.InfoBarSeverity
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Informational", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Informational);
				userType.AddEnumValue("Success", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Success);
				userType.AddEnumValue("Warning", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Warning);
				userType.AddEnumValue("Error", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Error);
				xamlType = userType;
				break;
			case 122:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 123:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
				userType.Activator = Activate_123_InfoBadge;
				userType.AddMemberName("Value");
				userType.AddMemberName("IconSource");
				userType.AddMemberName("TemplateSettings");
				xamlType = userType;
				break;
			case 124:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 125:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase"));
				userType.Activator = Activate_125_NavigationViewItem;
				userType.AddMemberName("Icon");
				userType.AddMemberName("CompactPaneLength");
				userType.AddMemberName("HasUnrealizedChildren");
				userType.AddMemberName("InfoBadge");
				userType.AddMemberName("IsChildSelected");
				userType.AddMemberName("IsExpanded");
				userType.AddMemberName("MenuItems");
				userType.AddMemberName("MenuItemsSource");
				userType.AddMemberName("SelectsOnInvoked");
				xamlType = userType;
				break;
			case 126:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
				userType.AddMemberName("IsSelected");
				xamlType = userType;
				break;
			case 127:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.AddMemberName("Attached");
				userType.AddMemberName("Name");
				userType.AddMemberName("Instance");
				userType.AddMemberName("Parent");
				userType.AddMemberName("Navigator");
				userType.AddMemberName("ServiceProvider");
				xamlType = userType;
				break;
			case 128:
				userType = new XamlUserType(this, typeName, type, null);
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 129:
				userType = new XamlUserType(this, typeName, type, null);
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 130:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
				userType.Activator = Activate_130_ChatView;
				userType.AddMemberName("ViewModel");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 131:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Evtanix.DesktopAssistant.Client.Gui.ViewModels.ViewModelBase"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 132:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("ReactiveUI.ReactiveObject"));
				userType.Activator = Activate_132_ViewModelBase;
				xamlType = userType;
				break;
			case 133:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_133_ReactiveObject;
				xamlType = userType;
				break;
			case 134:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_134_BoolNegationConverter;
				xamlType = userType;
				break;
			case 135:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_135_MappedDriveToStringConverter;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 136:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.DataTemplateSelector"));
				userType.Activator = Activate_136_ExternalModelConfiguratorItemTemplateSelector;
				userType.AddMemberName("ModelProviderTemplate");
				userType.AddMemberName("ModelTemplate");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 137:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ListViewItem"));
				userType.Activator = Activate_137_TreeViewItem;
				userType.AddMemberName("ItemsSource");
				userType.AddMemberName("IsExpanded");
				userType.AddMemberName("CollapsedGlyph");
				userType.AddMemberName("ExpandedGlyph");
				userType.AddMemberName("GlyphBrush");
				userType.AddMemberName("GlyphOpacity");
				userType.AddMemberName("GlyphSize");
				userType.AddMemberName("HasUnrealizedChildren");
				userType.AddMemberName("TreeViewItemTemplateSettings");
				xamlType = userType;
				break;
			case 138:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 139:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 140:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Markup.MarkupExtension"));
				userType.Activator = Activate_140_EnumValuesExtension;
				userType.AddMemberName("Type");
				userType.SetIsMarkupExtension();
				xamlType = userType;
				break;
			case 141:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 142:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Reflection.MemberInfo"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 143:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				xamlType = userType;
				break;
			case 144:// Evtanix.DesktopAssistant.Bond.LogLevel
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Trace", global::Evtanix.DesktopAssistant.Bond.LogLevel.Trace);
				userType.AddEnumValue("Debug", global::Evtanix.DesktopAssistant.Bond.LogLevel.Debug);
				userType.AddEnumValue("Info", global::Evtanix.DesktopAssistant.Bond.LogLevel.Info);
				userType.AddEnumValue("Warn", global::Evtanix.DesktopAssistant.Bond.LogLevel.Warn);
				userType.AddEnumValue("Error", global::Evtanix.DesktopAssistant.Bond.LogLevel.Error);
				userType.AddEnumValue("Fatal", global::Evtanix.DesktopAssistant.Bond.LogLevel.Fatal);
				userType.AddEnumValue("Off", global::Evtanix.DesktopAssistant.Bond.LogLevel.Off);
				xamlType = userType;
				break;
			case 145:// Evtanix.DesktopAssistant.Bond.MappedDrive
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("None", global::Evtanix.DesktopAssistant.Bond.MappedDrive.None);
				userType.AddEnumValue("A", global::Evtanix.DesktopAssistant.Bond.MappedDrive.A);
				userType.AddEnumValue("B", global::Evtanix.DesktopAssistant.Bond.MappedDrive.B);
				userType.AddEnumValue("E", global::Evtanix.DesktopAssistant.Bond.MappedDrive.E);
				userType.AddEnumValue("F", global::Evtanix.DesktopAssistant.Bond.MappedDrive.F);
				userType.AddEnumValue("G", global::Evtanix.DesktopAssistant.Bond.MappedDrive.G);
				userType.AddEnumValue("H", global::Evtanix.DesktopAssistant.Bond.MappedDrive.H);
				userType.AddEnumValue("I", global::Evtanix.DesktopAssistant.Bond.MappedDrive.I);
				userType.AddEnumValue("J", global::Evtanix.DesktopAssistant.Bond.MappedDrive.J);
				userType.AddEnumValue("K", global::Evtanix.DesktopAssistant.Bond.MappedDrive.K);
				userType.AddEnumValue("L", global::Evtanix.DesktopAssistant.Bond.MappedDrive.L);
				userType.AddEnumValue("M", global::Evtanix.DesktopAssistant.Bond.MappedDrive.M);
				userType.AddEnumValue("N", global::Evtanix.DesktopAssistant.Bond.MappedDrive.N);
				userType.AddEnumValue("O", global::Evtanix.DesktopAssistant.Bond.MappedDrive.O);
				userType.AddEnumValue("P", global::Evtanix.DesktopAssistant.Bond.MappedDrive.P);
				userType.AddEnumValue("Q", global::Evtanix.DesktopAssistant.Bond.MappedDrive.Q);
				userType.AddEnumValue("R", global::Evtanix.DesktopAssistant.Bond.MappedDrive.R);
				userType.AddEnumValue("S", global::Evtanix.DesktopAssistant.Bond.MappedDrive.S);
				userType.AddEnumValue("T", global::Evtanix.DesktopAssistant.Bond.MappedDrive.T);
				userType.AddEnumValue("U", global::Evtanix.DesktopAssistant.Bond.MappedDrive.U);
				userType.AddEnumValue("V", global::Evtanix.DesktopAssistant.Bond.MappedDrive.V);
				userType.AddEnumValue("W", global::Evtanix.DesktopAssistant.Bond.MappedDrive.W);
				userType.AddEnumValue("X", global::Evtanix.DesktopAssistant.Bond.MappedDrive.X);
				userType.AddEnumValue("Y", global::Evtanix.DesktopAssistant.Bond.MappedDrive.Y);
				userType.AddEnumValue("Z", global::Evtanix.DesktopAssistant.Bond.MappedDrive.Z);
				xamlType = userType;
				break;
			case 146:// Evtanix.DesktopAssistant.Bond.VisualTheme
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Auto", global::Evtanix.DesktopAssistant.Bond.VisualTheme.Auto);
				userType.AddEnumValue("Light", global::Evtanix.DesktopAssistant.Bond.VisualTheme.Light);
				userType.AddEnumValue("Dark", global::Evtanix.DesktopAssistant.Bond.VisualTheme.Dark);
				xamlType = userType;
				break;
			case 147:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
				userType.Activator = Activate_147_ConfigurationView;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 148:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.AddMemberName("Regex");
				userType.AddMemberName("ValidationMode");
				userType.AddMemberName("Mask");
				userType.AddMemberName("MaskPlaceholder");
				userType.AddMemberName("CustomMask");
				userType.AddMemberName("IsValid");
				userType.AddMemberName("ValidationType");
				userType.AddMemberName("SurfaceDialOptions");
				xamlType = userType;
				break;
			case 149:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 150:// CommunityToolkit.WinUI.UI.TextBoxExtensions+ValidationMode
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Normal", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationMode.Normal);
				userType.AddEnumValue("Forced", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationMode.Forced);
				userType.AddEnumValue("Dynamic", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationMode.Dynamic);
				xamlType = userType;
				break;
			case 151:// CommunityToolkit.WinUI.UI.TextBoxExtensions+ValidationType
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("Custom", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationType.Custom);
				userType.AddEnumValue("Email", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationType.Email);
				userType.AddEnumValue("Number", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationType.Number);
				userType.AddEnumValue("Decimal", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationType.Decimal);
				userType.AddEnumValue("Characters", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationType.Characters);
				userType.AddEnumValue("PhoneNumber", global::CommunityToolkit.WinUI.UI.TextBoxExtensions.ValidationType.PhoneNumber);
				xamlType = userType;
				break;
			case 152:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 153:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
				userType.Activator = Activate_153_ExternalModelEditorDialog;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 154:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
				userType.Activator = Activate_154_ExternalModelProviderEditorDialog;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 155:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 156:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
				userType.Activator = Activate_156_WebView2;
				userType.AddMemberName("Source");
				userType.AddMemberName("CanGoBack");
				userType.AddMemberName("CanGoForward");
				userType.AddMemberName("CoreWebView2");
				userType.AddMemberName("DefaultBackgroundColor");
				xamlType = userType;
				break;
			case 157:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 158:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 159:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 160:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
				userType.Activator = Activate_160_LoginPage;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 161:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Uno.Toolkit.UI.LoadingView"));
				userType.Activator = Activate_161_ExtendedSplashScreen;
				userType.AddMemberName("Platforms");
				userType.AddMemberName("SplashScreen");
				userType.AddMemberName("Window");
				userType.AddMemberName("SplashIsEnabled");
				xamlType = userType;
				break;
			case 162:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
				userType.Activator = Activate_162_LoadingView;
				userType.AddMemberName("LoadingContentTemplate");
				userType.AddMemberName("UseTransitions");
				userType.AddMemberName("Source");
				userType.AddMemberName("LoadingContent");
				userType.AddMemberName("LoadingContentTemplateSelector");
				xamlType = userType;
				break;
			case 163:// Uno.Toolkit.UI.SplashScreenPlatform
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
				userType.AddEnumValue("None", global::Uno.Toolkit.UI.SplashScreenPlatform.None);
				userType.AddEnumValue("Android", global::Uno.Toolkit.UI.SplashScreenPlatform.Android);
				userType.AddEnumValue("iOS", global::Uno.Toolkit.UI.SplashScreenPlatform.iOS);
				userType.AddEnumValue("Windows", global::Uno.Toolkit.UI.SplashScreenPlatform.Windows);
				userType.AddEnumValue("WebAssembly", global::Uno.Toolkit.UI.SplashScreenPlatform.WebAssembly);
				userType.AddEnumValue("Skia", global::Uno.Toolkit.UI.SplashScreenPlatform.Skia);
				userType.AddEnumValue("All", global::Uno.Toolkit.UI.SplashScreenPlatform.All);
				xamlType = userType;
				break;
			case 164:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 165:
				xamlType = new XamlSystemBaseType(typeName, type);
				break;
			case 166:
				userType = new XamlUserType(this, typeName, type, null);
				userType.SetIsReturnTypeStub();
				xamlType = userType;
				break;
			case 167:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
				userType.Activator = Activate_167_Shell;
				userType.AddMemberName("ContentControl");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 168:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
				userType.Activator = Activate_168_SubscribeDialog;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 169:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
				userType.Activator = Activate_169_UserEditorDialog;
				userType.SetIsLocalType();
				xamlType = userType;
				break;
			case 170:
				userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
				userType.Activator = Activate_170_NaNToObjectConverter;
				userType.AddMemberName("TrueValue");
				userType.AddMemberName("FalseValue");
				userType.SetIsLocalType();
				xamlType = userType;
				break;
            }
            return xamlType;
        }
    }
}
