/*
 * Generates an image with the DALL-E 2 text-to-image service registered in the kernel, downloads
 * it into the chat room's sandbox folder under a timestamped name, and returns a "./" relative
 * path for the agent to embed. The size word selects the side length of a square image.
 */
using System.ComponentModel;
using EnumsNET;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.TextToImage;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.Json;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Generates images from text descriptions using DALL-E 2")]
public class TextToImageDallE2(Kernel SemanticKernel)
{
	private readonly Kernel _semanticKernel = SemanticKernel;

	[KernelFunction]
	[Description("Generates image from text and returns the URL of the image on the local disk. Your response to the user MUST always include an image tag in Markdown format using this unmodified URL.")]
	public async Task<string> Generate
	(
			[Description("The detailed image description. If the user requested modifications to a previous image, the prompt should not simply be longer, but rather it should be refactored to integrate the user suggestions. The prompt MUST be in English, translate to English if needed.")]
			string prompt,
			[Description("The size of the requested image. Accepted values are small, medium, large. Use medium as the default")]
			string size = "medium",
			[Description("Leave this field blank")]
			string chatroomId=""
	)
	{
		// Any unrecognised size word, such as "huge", falls through to default and keeps 512, the
		// same as "medium".
		int imageWidth = 512;
		// currently supported sizes for dall-e-2
		switch (size)
		{
			case "small":
				imageWidth = 256;
				break;
			case "medium":
				imageWidth = 512;
				break;
			case "large":
				imageWidth = 1024;
				break;
			default:
				break;
		}

		// The service is fetched by the key formed from the enum member's value;
		// GetRequiredService throws if none is registered. The width is passed as both dimensions.
		Uri image = new(await _semanticKernel
			.GetRequiredService<ITextToImageService>(InternalTextToImageModel.DallE2.AsString(EnumFormat.EnumMemberValue)).GenerateImageAsync(prompt, imageWidth, imageWidth));

		// The extension runs from the last '.' in the URL path, for example ".png".
		string format = image.AbsolutePath[image.AbsolutePath.LastIndexOf('.')..];
		string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
		var localRelativePath = $"image_dalle2_{timestamp}{format}";

		// createIfNotExists is false, so the sandbox folder is not created here.
		string localFilePath = Path.Combine(AppUtils.GetSandboxedFileSystemPath(chatroomId, createIfNotExists: false), localRelativePath);

		using (var client = new System.Net.WebClient())
		{
			await client.DownloadFileTaskAsync(image, localFilePath);
		}

		// The "./" form matches the relative paths the other sandboxed tools accept.
		return "./" + localRelativePath;
	}
}
