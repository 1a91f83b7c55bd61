#pragma warning disable 1591

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public sealed partial class ChatRoomView : global::Microsoft.UI.Xaml.Controls.Page, global::Microsoft.UI.Xaml.Markup.IComponentConnector
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.VisualState Wide;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.VisualState Narrow;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.Grid Header;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.Grid Chat;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.AgentListView Participants;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer FileExplorer;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.ListView Messages;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.TextBox Input;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.Button Send;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.Button StartVoiceRecording;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.Button StopVoiceRecording;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.Grid HeaderTitle;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.CommandBar HeaderCommandBar;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.AppBarToggleButton IsRightPaneVisible;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private global::Microsoft.UI.Xaml.Controls.TextBox ChatRoomName;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        private bool _contentLoaded;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;

            _contentLoaded = true;

            // Xaml Object
            global::System.Uri resourceLocator = new global::System.Uri("ms-appx:///BrainSoup.Client.Gui.Uno/Views/ChatRoomView.xaml");
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, resourceLocator, global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void Connect(int connectionId, object target)
        {
            switch(connectionId)
            {
            case 1:
                {
                    global::Microsoft.UI.Xaml.Controls.Page element1 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Page>(target);

                    ((global::Microsoft.UI.Xaml.FrameworkElement)element1).SizeChanged += this.UserControl_SizeChanged;
                    ((global::Microsoft.UI.Xaml.FrameworkElement)element1).Loaded += this.Page_Loaded;
                    ((global::Microsoft.UI.Xaml.FrameworkElement)element1).Unloaded += this.Page_Unloaded;
                }
                break;
            case 2:
                {
                    this.Wide = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.VisualState>(target);
                }
                break;
            case 3:
                {
                    this.Narrow = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.VisualState>(target);
                }
                break;
            case 4:
                {
                    this.Header = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Grid>(target);
                }
                break;
            case 5:
                {
                    this.Chat = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Grid>(target);
                    ((global::Microsoft.UI.Xaml.UIElement)this.Chat).DragOver += this.Chat_DragOver;
                    ((global::Microsoft.UI.Xaml.UIElement)this.Chat).Drop += this.Chat_Drop;
                }
                break;
            case 6:
                {
                    this.Participants = global::WinRT.CastExtensions.As<global::Evtanix.DesktopAssistant.Client.Gui.Uno.Views.AgentListView>(target);
                }
                break;
            case 7:
                {
                    global::Microsoft.UI.Xaml.Controls.Button element7 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Button>(target);
                    ((global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)element7).Click += this.OpenDirectory_Click;
                }
                break;
            case 8:
                {
                    global::Microsoft.UI.Xaml.Controls.Button element8 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Button>(target);
                    ((global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)element8).Click += this.OpenConsole_Click;
                }
                break;
            case 9:
                {
                    this.FileExplorer = global::WinRT.CastExtensions.As<global::Evtanix.DesktopAssistant.Client.Gui.Uno.Controls.FileExplorer>(target);
                }
                break;
            case 10:
                {
                    global::Microsoft.UI.Xaml.Controls.Button element10 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Button>(target);
                    ((global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)element10).Click += this.CopySummaryToClipboard_Click;
                }
                break;
            case 11:
                {
                    global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock element11 = global::WinRT.CastExtensions.As<global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock>(target);

                    element11.LinkClicked += this.MarkdownTextBlock_LinkClicked;
                }
                break;
            case 12:
                {
                    this.Messages = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.ListView>(target);
                    ((global::Microsoft.UI.Xaml.Controls.Primitives.Selector)this.Messages).SelectionChanged += this.Messages_SelectionChanged;
                }
                break;
            case 13:
                {
                    this.Input = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.TextBox>(target);
                    ((global::Microsoft.UI.Xaml.UIElement)this.Input).PreviewKeyDown += this.Input_PreviewKeyDown;
                }
                break;
            case 14:
                {
                    this.Send = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Button>(target);
                }
                break;
            case 15:
                {
                    global::Microsoft.UI.Xaml.Input.KeyboardAccelerator element15 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Input.KeyboardAccelerator>(target);
                    element15.Invoked +=
                 this.CtrlS_Invoked;
                }
                break;
            case 16:
                {
                    this.StartVoiceRecording = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Button>(target);
                }
                break;
            case 17:
                {
                    this.StopVoiceRecording = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Button>(target);
                }
                break;
            case 18:
                {
                    global::Microsoft.UI.Xaml.Input.KeyboardAccelerator element18 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Input.KeyboardAccelerator>(target);
                    element18.Invoked +=
                 this.CtrlT_Invoked;
                }
                break;
            case 19:
                {
                    global::Microsoft.UI.Xaml.Input.KeyboardAccelerator element19 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Input.KeyboardAccelerator>(target);
                    element19.Invoked +=
                 this.CtrlP_Invoked;
                }
                break;
            case 20:
                {
                    global::Microsoft.UI.Xaml.Input.KeyboardAccelerator element20 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Input.KeyboardAccelerator>(target);
                    element20.Invoked +=
                 this.CtrlP_Invoked;
                }
                break;
            case 23:
                {
                    global::Microsoft.UI.Xaml.Controls.Button element23 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Button>(target);
                    ((global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)element23).Click += this.CopyMessageToClipboard_Click;
                }
                break;
            case 24:
                {
                    global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock element24 = global::WinRT.CastExtensions.As<global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock>(target);

                    element24.LinkClicked += this.MarkdownTextBlock_LinkClicked;
                    element24.ImageResolving += this.MarkdownTextBlock_ImageResolving;
                }
                break;
            case 25:
                {
                    this.HeaderTitle = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.Grid>(target);
                }
                break;
            case 26:
                {
                    this.HeaderCommandBar = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.CommandBar>(target);
                }
                break;
            case 27:
                {
                    global::Microsoft.UI.Xaml.Controls.AppBarButton element27 = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.AppBarButton>(target);
                    ((global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)element27).Click += this.CopyChatToClipboard_Click;
                }
                break;
            case 28:
                {
                    this.IsRightPaneVisible = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.AppBarToggleButton>(target);
                }
                break;
            case 29:
                {
                    this.ChatRoomName = global::WinRT.CastExtensions.As<global::Microsoft.UI.Xaml.Controls.TextBox>(target);
                    ((global::Microsoft.UI.Xaml.UIElement)this.ChatRoomName).KeyDown += this.ChatRoomName_KeyDown;
                }
                break;
            }
            this._contentLoaded = true;
        }

        /// <summary>
        /// GetBindingConnector(int connectionId, object target)
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2402")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Microsoft.UI.Xaml.Markup.IComponentConnector GetBindingConnector(int connectionId, object target)
        {
            global::Microsoft.UI.Xaml.Markup.IComponentConnector returnValue = null;
            return returnValue;
        }
    }
}


#pragma warning restore 1591
