/*
 * Wraps a fixed set of built-in tool objects as Semantic Kernel plugins and adds each one to a
 * shared ToolRegistry, all during construction. The constructor takes the services that some tools
 * depend on and passes them into those tools. Register turns each object into a plugin with
 * KernelPluginFactory.CreateFromObject and files it under a name.
 */
using NLog;
using Microsoft.Extensions.Logging;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Plugins.Core;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;
using Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions.FileSystem;

namespace Evtanix.DesktopAssistant.Client.Services;

public class BuiltInToolProvider
{
	private readonly ToolRegistry _pluginRegistry;

	private static readonly Logger AnotarLogger = LogManager.GetCurrentClassLogger();

	public BuiltInToolProvider(ToolRegistry PluginRegistry, Microsoft.SemanticKernel.Kernel SemanticKernel, RealmWrapper RealmWrapper,
		MediaTranscriber MediaTranscriber, System.Net.Http.IHttpClientFactory HttpClientFactory, IAbstractApplication AbstractApplication,
		Core.Services.IFileDescriptor FileDescriptor)
	{
		var methodMessage = "initializing built-in tool provider";
		AnotarLogger.Info(methodMessage);

		// Must be assigned before the Register calls below, since Register writes through this
		// field.
		_pluginRegistry = PluginRegistry;

		// Register basic tools
		Register(new FileSystemRead(FileDescriptor));
		Register(new FileSystemWrite());
		Register(new FileSystemExecute());
		Register(new FileArchiver());
		Register(new FileDownloader());
		Register(new Clock());
		Register(new Calculator());
		Register(new DateTimeCalculator());
		Register(new GeoCalculator(HttpClientFactory));
		Register(new WebBrowser());
		// The only tool given an explicit name and description; every other tool is registered
		// under its class name with a null description.
		Register(new HttpPlugin(), Name: "Http", DefaultDescription: "Send raw HTTP requests");
		Register(new PowerShell());
		Register(new CMD());
		Register(new GuiAutomator());
		Register(new CsvRead());
		Register(new XlsxRead());
		// True only when an application is present and its theme is Dark; a null
		// AbstractApplication gives false.
		Register(new Diagrams(AbstractApplication?.CurrentTheme == VisualTheme.Dark));
		Register(new TextToImageDallE2(SemanticKernel));
		Register(new TextToImageDallE3(SemanticKernel));
		Register(new ImageToText(RealmWrapper, MediaTranscriber));
		Register(new SpeechToText(RealmWrapper, MediaTranscriber));
		Register(new Camera(MediaTranscriber));
		Register(new Screenshot(MediaTranscriber));
		Register(new ImageEditor());
		Register(new AudioVideoEditor());
		Register(new YouTube());
	}

	private void Register(object BuiltInTool, string Name = null, string DefaultDescription = null)
	{
		// A null, empty or whitespace Name falls back to the runtime type name, so new Clock()
		// registers as "Clock".
		var pluginName = !string.IsNullOrWhiteSpace(Name) ? Name : BuiltInTool.GetType().Name;
		var plugin = KernelPluginFactory.CreateFromObject(BuiltInTool, pluginName);

		_pluginRegistry.Register(pluginName, plugin, DefaultDescription);
	}
}
