/*
 * Generates a 1024×1024 image with the DALL-E 3 text-to-image service registered in the kernel. It
 * downloads the image into the chat room's sandbox folder under a timestamped name and returns a
 * "./" relative path for the agent to embed. Unlike the DALL-E 2 tool, it takes no size choice.
 */
using System.ComponentModel;
using EnumsNET;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.TextToImage;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.Json;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Generates images from text descriptions using DALL-E 3")]
public class TextToImageDallE3(Kernel SemanticKernel)
{
	private readonly Kernel _semanticKernel = SemanticKernel;

	[KernelFunction]
	[Description("Generates image from text and returns the URL of the image on the local disk. Your response to the user MUST always include an image tag in Markdown format using this unmodified URL.")]
	public async Task<string> Generate
	(
			[Description("The detailed image description. If the user requested modifications to a previous image, the prompt should not simply be longer, but rather it should be refactored to integrate the user suggestions. The prompt MUST be in English, translate to English if needed.")]
			string prompt,
			[Description("Leave this field blank")]
			string chatroomId=""
	)
	{
		// currently only 1024x1024 is supported
		int imageWidth = 1024;
		const int imageHeight = 1024;
		// The service is resolved by the key formed from the DallE3 enum member's value;
		// GetRequiredService throws if none is registered.
		Uri image = new(await _semanticKernel.GetRequiredService<ITextToImageService>(InternalTextToImageModel.DallE3.AsString(EnumFormat.EnumMemberValue)).GenerateImageAsync(prompt, imageWidth, imageHeight));

		// The file extension comes from the last '.' in the URL path, for example ".png".
		string format = image.AbsolutePath[image.AbsolutePath.LastIndexOf('.')..];
		string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
		// The timestamp is local time down to milliseconds, which keeps names apart for calls made
		// at different milliseconds.
		var localRelativePath = $"image_dalle3_{timestamp}{format}";

		// The sandbox folder is not created here (createIfNotExists is false).
		string localFilePath = Path.Combine(AppUtils.GetSandboxedFileSystemPath(chatroomId, createIfNotExists:false), localRelativePath);

		using (var client = new System.Net.WebClient())
		{
			await client.DownloadFileTaskAsync(image, localFilePath);
		}

		// The returned path is relative, prefixed with "./", in the same form other tools accept.
		return "./" + localRelativePath;
	}
}
