/*
 * Turns a local file into a Media record whose Transcription holds text drawn from it, choosing
 * the reader by the file's lowercased extension. Plain text, Markdown and source code are read
 * whole, PDFs are extracted page by page with PdfPig, and .docx files are read paragraph by
 * paragraph. Audio goes to the speech-to-text service, and WAV files are first converted to a
 * temporary MP3. Images are downscaled and captioned by a vision chat model. Both AI services are
 * looked up once from the Kernel in the constructor and shared by every call, and unknown
 * extensions raise NotSupportedException.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Text.Json;
using System.Threading.Tasks;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.AudioToText;
using Microsoft.SemanticKernel.ChatCompletion;
using OpenAI.Audio;
using OpenAI.Chat;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using Microsoft.SemanticKernel.TextToImage;
using Evtanix.DesktopAssistant.Client.Helpers;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Json;
using DiagnosticData = Evtanix.DesktopAssistant.Core.Json.DiagnosticData;
using EnumsNET;
using NLog;
using NLog.Internal;
using UglyToad.PdfPig.Geometry;
using UglyToad.PdfPig.Graphics;
using UglyToad.PdfPig.Content;
using Novacode;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class MediaTranscriber
    {
        /// <summary>
        /// Static, so every instance writes to one logger whose name is the class's full type name.
        /// </summary>
        private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.MediaTranscriber");

        /// <summary>
        /// TranscribeAsync matches these by explicit string comparisons rather than through this
        /// array; the array feeds SupportedExtensions.
        /// </summary>
        public static readonly string[] SupportedTextExtensions = [
            ".txt",
            ".pdf",
            ".md",
            ".markdown",
            ".docx",
            ];

        public static readonly string[] SupportedAudioExtensions = [
            ".wav",   // Waveform Audio File Format
            ".flac",  // Free Lossless Audio Codec
            ".mp3",   // MPEG-1 Audio Layer III
            ".mpga",  // MPEG-1 Audio Layer III (same as .mp3)
            ".m4a",   // MPEG-4 Audio
            ".ogg",   // Ogg Vorbis
            ];

        public static readonly string[] SupportedImageExtensions = 
            [
            ".jpg",  // JPEG Image
            ".jpeg", // JPEG Image (same as .jpg)
            ".png",  // Portable Network Graphics
            ".bmp",  // Bitmap Image
            ".gif",  // Graphics Interchange Format
            ];

        /// <summary>
        /// Lookups use Contains on the lowercased extension, so a file named main.ASM matches
        /// through the lowercase ".asm" entry. Repeated entries have no effect on matching.
        /// </summary>
        public static readonly string[] SupportedCodeSourceExtensions = [
            ".inp",
            ".abc", ".adb",".ads",".Ada", ".ada",".build.xml",".ant", ".xml",".asc",".adoc",".asciidoc",".asm",".ASM",".s",".S",".asp",".asa",".ac",".au3",".AU3", ".aU3",".Au3",".am",".awk",".gawk",".mawk",".bas",".bi",".bm",".bb",".pb",".bats",".bet",".bib",".clj",".cljs",".cljc",".cmake",".c", ".c++", ".cc", ".cp", ".cpp", ".cxx",".h", ".h++", ".hh", ".hp", ".hpp", ".hxx", ".inl",".css",".cs",".ctags",".cbl",".cob",".CBL",".COB",".cu", ".cuh",".d", ".di",".diff",".patch",".dtd",".mod",".dts",".dtsi",".bat",".cmd", ".e", ".ex", ".exs",".el",".erl",".ERL",".hrl",".HRL",".fal",".ftd", ".as", ".mxml",".fth",".forth",".fs", ".4th",".f",".f",".for",".ftn",".f77",".f90",".f95",".f03",".f08",".f15",".fy",".gdb",".gd",".gemspec",".go", ".perf", ".gperf",".hs",".hx", ".htm", ".html",".ini",".conf",".inko",".itcl",".java",".properties",".js",".jsx",".mjs",".json",".jl",".lds",".scr",".ld",".ldi",".lex",".l",".cl",".clisp", ".l",".lisp",".lsp", ".lhs",".lua",".m4",".spt",".1",".2",".3",".4",".5",".6",".7",".8",".9",".3pm",".3stap",".7stap",".mak",".mk",".m",".myr",".nsi",".nsh",".mm",".m",".h", ".ml",".mli",".aug", ".org",".p",".pas",".pl",".pm",".ph",".plx", ".perl",".p6",".pm6",".pm", ".pl6",".t6",".php", ".php3", ".php4", ".php5", ".php7", ".phtml",".pc",".pod",".ps1",".psm1",".proto",".pp",".py",".pyx",".pxd",".pxi",".scons",".wsgi",".hx",".qmd",".rmd",".r",".R", ".s", ".q",".rake",".raku",".rakumod",".rakutest",".rakudoc", ".cmd",".rexx",".rx",".robot",".spec",".rest", ".reST", ".rst",".rb", ".ruby", ".rs", ".SCM", ".SM", ".sch", ".scheme",".scm", ".sm", ".rkt", ".scss",".sh",".SH",".bsh",".bash",".ksh",".ash",".sl", ".sml", ".sig",".sql",".service",".socket",".device",".mount",".automount",".swap",".target",".path",".timer",".snapshot",".slice",".stp",".stpm", ".tcl",".tk",".wish",".exp",".tf", ".tfvars", ".tex", ".ttcn",".ttcn3",".t2t",".ts", ".v", ".vr",".vri",".vrh",".v", ".sv", ".svh",".svi",".vhdl",".vhd",".vim",".vba",".rc",".y",".repo",".zep",".zsh",".xml",".glade",".pom",".xml", ".plist", ".rng", ".svg",".xrc",".xml",".xsl",".xslt",".yml",".yaml",".varlink",".kt",".kts",".thrift",".elm",".toml",".rdoc",".xaml",
        ];


        /// <summary>
        /// Static field initializers run in textual order, so the four arrays spread here must stay
        /// declared above this one. Spreading a still-null field would throw during type
        /// initialization. Entries keep the order text, audio, image, code, including any
        /// duplicates.
        /// </summary>
        public static readonly string[] SupportedExtensions = [
            .. SupportedTextExtensions,
            .. SupportedAudioExtensions,
            .. SupportedImageExtensions,
            .. SupportedCodeSourceExtensions,
            ];

        /// <summary>
        /// Resolved once in the constructor and used by both audio readers for every call on this
        /// instance.
        /// </summary>
        private readonly IAudioToTextService _audioToTextService;
        /// <summary>
        /// Used only by ReadImageMediaAsync.
        /// </summary>
        private readonly IChatCompletionService _visionService;

        /// <summary>
        /// 128 * 1024 = 131072 bytes, passed to ImageHelper as the size limit next to the 512x512
        /// bounds.
        /// </summary>
        private const int MAX_IMAGE_SIZE = 128 * 1024; // 128KB

        /// <summary>
        /// GetRequiredService throws if the Kernel has no service registered under the key.
        /// Construction therefore fails unless both the audio and the vision services are
        /// registered.
        /// </summary>
        public MediaTranscriber(Kernel Kernel)
        {
            var supportedExtensions = string.Join(", ", SupportedExtensions.Select(x => $"'{x}'"));
            var funcData = $"supportedExtensions=[{supportedExtensions}]";
            AnotarLogger.Info($"initializing media transcriber: {funcData}");

            // The service key is the EnumMemberValue string of the enum member, not its C# name.
            _audioToTextService = Kernel.GetRequiredService<IAudioToTextService>(InternalAudioToTextModel.Whisper1.AsString(EnumFormat.EnumMemberValue));
            _visionService = Kernel.GetRequiredService<IChatCompletionService>(InternalChatVisionLanguageModel.PixTral_12B_Vision.AsString(EnumFormat.EnumMemberValue));
        }

        /// <summary>
        /// Hash is copied into the result unchanged and is not computed or checked here. Any read
        /// failure propagates to the caller as an exception.
        /// </summary>
        public async Task<Evtanix.DesktopAssistant.Core.Data.Media> TranscribeAsync(string FilePath, string Hash)
        {
            // For "Report.PDF" this yields ".pdf", which leads to ReadPdfMedia and MediaType.Text.
            // A file with no extension gets "" and falls through to NotSupportedException.
            var extension = Path.GetExtension(FilePath).ToLower();

            string transcription;
            MediaType mediaType;
            // Text formats are tested before the array lookups, so their branches win over any
            // overlapping entry in the code list.
            if (extension == ".txt")
            {
                transcription = await ReadTxtMediaAsync(FilePath);
                mediaType = MediaType.Text;
            }
            else if (extension == ".pdf")
            {
                transcription = ReadPdfMedia(FilePath);
                mediaType = MediaType.Text;
            }
            else if (extension == ".md" || extension == ".markdown")
            {
                transcription = await ReadTxtMediaAsync(FilePath);
                mediaType = MediaType.Text;
            }
            else if (extension == ".docx")
            {
                transcription = ReadDocxMedia(FilePath);
                mediaType = MediaType.Text;
            }
            else if (SupportedAudioExtensions.Contains(extension))
            {
                if (extension == ".wav")
                    transcription = await ReadWaveMediaAsync(FilePath);
                else
                    transcription = await ReadCompressedAudioMediaAsync(FilePath);
                mediaType = MediaType.Audio;
            }
            else if (SupportedImageExtensions.Contains(extension))
            {
                transcription = await ReadImageMediaAsync(FilePath);
                mediaType = MediaType.Image;
            }
            else if (SupportedCodeSourceExtensions.Contains(extension))
            {
                // Code files are read exactly like plain text; only the MediaType differs.
                transcription = await ReadSourceCodeMediaAsync(FilePath);
                mediaType = MediaType.Code;
            }
            else
            {
                throw new NotSupportedException($"not supported media type: {FilePath}");
            }

            // Name keeps only the file name, so the directory part of FilePath is not stored.
            return new Media()
            {
                Hash = Hash,
                Name = Path.GetFileName(FilePath),
                Type = mediaType,
                Transcription = transcription,
            };
        }

        private static async Task<string> ReadTxtMediaAsync(string FilePath)
        {
            var funcData = $"type='.txt', path='{FilePath}'";
            AnotarLogger.Debug($"reading media: {funcData}");
            var text = await File.ReadAllTextAsync(FilePath);
            return text;
        }

        /// <summary>
        /// Page texts are appended one after another with no separator between pages. An empty PDF
        /// returns string.Empty.
        /// </summary>
        public string ReadPdfMedia(string FilePath)
        {
            var funcData = $"type='.pdf', path='{FilePath}'";
            AnotarLogger.Debug($"reading media: {funcData}");

            var transcription = string.Empty;
            using (UglyToad.PdfPig.PdfDocument document = PdfDocument.Open(FilePath))
            {
                foreach (Page page in document.GetPages())
                {
                    string pageText = ContentOrderTextExtractor.GetText(page);
                    transcription += pageText;
                }
            }
            return transcription;
        }

        /// <summary>
        /// Each paragraph is followed by Environment.NewLine, so paragraphs "A" and "B" give "A" +
        /// NewLine + "B" + NewLine. An empty paragraph gives a blank line.
        /// </summary>
        public string ReadDocxMedia(string FilePath)
        {
            var funcData = $"type='.docx', path='{FilePath}'";
            AnotarLogger.Debug($"reading media: {funcData}");

            var transcription = string.Empty;
            using (DocX document = DocX.Load(FilePath))
            {
                foreach (var paragraphe in document.Paragraphs)
                {
                    transcription += paragraphe.Text;
                    transcription += Environment.NewLine;
                }
            }
            return transcription;
        }

        /// <summary>
        /// Same as ReadTxtMediaAsync, except the log records the file's own extension instead of a
        /// fixed '.txt'.
        /// </summary>
        private static async Task<string> ReadSourceCodeMediaAsync(string FilePath)
        {
            var funcData = $"type='{Path.GetExtension(FilePath)}', path='{FilePath}'";
            AnotarLogger.Debug($"reading media: {funcData}");
            var text = await File.ReadAllTextAsync(FilePath);
            return text;
        }

        /// <summary>
        /// The optional language code and prompt are passed through to the transcription settings.
        /// A null value leaves that setting unset, which is what TranscribeAsync and
        /// ReadAudioMediaAsync do.
        /// </summary>
        public async Task<string> ReadWaveMediaAsync(string FilePath, string? LanguageThowLetterIsoCode = null, string? Prompt = null)
        {
            {
                var funcData = $"type='.wav', path='{FilePath}'";
                AnotarLogger.Debug($"reading media: {funcData}");
            }

            // The temporary MP3 is named after the source file's base name, so "C:\rec\memo.wav"
            // becomes "memo.mp3" in the app's temp folder.
            string tempMp3Path = Path.Combine(AppUtils.GetTempPath(), Path.GetFileNameWithoutExtension(FilePath) + ".mp3");

            try
            {
                // On a false result a plain Exception is thrown, and the finally block still
                // removes any partial MP3.
                bool conversionSuccess = await AudioFileHelper.ConvertWavToMp3Async(FilePath, tempMp3Path);
                if (!conversionSuccess)
                {
                    throw new Exception($"failed to convert WAV to MP3: path='{FilePath}'");
                }

                // The using declaration disposes the stream at the end of the try block, before
                // finally runs. This releases the file handle so File.Delete can remove the MP3.
                await using var stream = File.OpenRead(tempMp3Path);

                // The whole file is buffered into memory, and the MIME type is left null.
                var audio = new AudioContent(await BinaryData.FromStreamAsync(stream), null);
                // Here this is always "file.mp3", since the temporary file is always an MP3.
                var audioModelName = $"file{Path.GetExtension(tempMp3Path)}"; // Whisper does not work without the extension in the name
                // verbose_json asks the service for its detailed response format; only result.Text
                // is read from it below.
                var options = new OpenAIAudioToTextExecutionSettings(audioModelName)
                {
                    ResponseFormat = "verbose_json",
                    Prompt = Prompt,
                    Language = LanguageThowLetterIsoCode,
                };
                var result = await _audioToTextService!.GetTextContentAsync(audio, options);

                var transcription = result.Text;
                // Callers always get a non-empty string: null, empty or whitespace-only text is
                // replaced by a fixed message.
                if (string.IsNullOrWhiteSpace(transcription))
                {
                    transcription = "No text content found in the audio file.";
                }
                return transcription;
            }
            finally
            {
                // Runs on success, on failed conversion and on service errors alike, so no
                // temporary MP3 is left behind by this method.
                if (File.Exists(tempMp3Path))
                    File.Delete(tempMp3Path);
            }
        }

        /// <summary>
        /// Sends the original bytes with no conversion. Unlike the WAV path it takes no language or
        /// prompt, and it logs diagnostic data for the call.
        /// </summary>
        public async Task<string> ReadCompressedAudioMediaAsync(string FilePath)
        {
            {
                var funcData = $"type='{Path.GetExtension(FilePath)}', path='{FilePath}'";
                AnotarLogger.Debug($"reading media: {funcData}");
            }

            await using var stream = File.OpenRead(FilePath);
            var audio = new AudioContent(await BinaryData.FromStreamAsync(stream), null);

            // The extension keeps its original case, so "talk.OGG" is sent as "file.OGG".
            var audioModelName = $"file{Path.GetExtension(FilePath)}"; // Whisper does not work without the extension in the name
            var options = new OpenAIAudioToTextExecutionSettings(audioModelName)
            {
                ResponseFormat = "verbose_json",
            };
            var result = await _audioToTextService!.GetTextContentAsync(audio, options);

            {
                // Diagnostic data is built only to be serialized into the debug log; it does not
                // affect the returned text.
                var diagnosticData = new DiagnosticData.KernelContentDiagnosticData()
                { PromptSettings = options };
                result.PopulateDiagnosticData(diagnosticData, InternalAudioToTextModel.GPT_4o_Audio_Preview);
                var funcData = $"AI model called to transcribe audio media: File='{FilePath}', DiagnosticData=\n{JsonHelper.Serialize(diagnosticData, Newtonsoft.Json.Formatting.Indented)}";
                AnotarLogger.Debug(funcData);
            }

            var transcription = result.Text;
            if (string.IsNullOrWhiteSpace(transcription))
            {
                transcription = "No text content found in the audio file.";
            }

            return transcription;
        }

        /// <summary>
        /// Audio-only entry point that repeats TranscribeAsync's audio branching but checks the
        /// extension first. It returns only the text, without a Media record.
        /// </summary>
        public async Task<string> ReadAudioMediaAsync(string FilePath)
        {
            var extension = Path.GetExtension(FilePath).ToLower();
            if (!SupportedAudioExtensions.Contains(extension))
            {
                throw new NotSupportedException($"not supported audio file type: {FilePath}");
            }

            if (extension == ".wav")
                return await ReadWaveMediaAsync(FilePath);
            else
                return await ReadCompressedAudioMediaAsync(FilePath);
        }

        /// <summary>
        /// Checks the extension itself, so it can be called directly and not just through
        /// TranscribeAsync. Question is optional; a null or blank value falls back to a generic
        /// question.
        /// </summary>
        public async Task<string> ReadImageMediaAsync(string FilePath, string? Question = null)
        {
            var extension = Path.GetExtension(FilePath).ToLower();
            if (!SupportedImageExtensions.Contains(extension))
            {
                throw new NotSupportedException($"not supported image file type: {FilePath}");
            }

            {
                var funcData = $"type='{Path.GetExtension(FilePath)}', path='{FilePath}'";
                AnotarLogger.Debug($"reading media: {funcData}");
            }

            // The image is reduced to at most 512x512 within the MAX_IMAGE_SIZE byte limit before
            // it is sent, whatever its original size.
            var imageBytes = ImageHelper.ToOptimizedByteArray(FilePath, 512, 512, MAX_IMAGE_SIZE);

            // The system message fixes the model's role as an image describer; the user message
            // added next carries the question and the image.
            var chatHistory = new ChatHistory(
                "You are Visual Narrator, an artificial intelligence specialized in image captioning. Your primary function is to provide accurate, balanced descriptions of images supplied by the user, enabling a blind person to fully understand what the image represents. Your descriptions will include the identification of objects and people, emotions and actions, and setting the scene, ensuring a balanced combination of these elements. Importantly, you must not extrapolate or invent details that are not present in the image. Your descriptions should be based strictly on what can be seen, focusing on clarity, detail, and the nuances within the image, such as colors, composition, emotions, and any text. You are to convey not just the physical appearance but also the atmosphere and implied messages in an accessible, descriptive language, prioritizing accuracy and reliability over creative interpretation. This approach is crucial for providing trustworthy and comprehensive descriptions that allow for full comprehension without misleading or adding fictional elements.");

            var collectionItems = new ChatMessageContentItemCollection();
            collectionItems.Add(new TextContent(Question is null || string.IsNullOrWhiteSpace(Question) ? "What’s in this image?" : Question));
            // The bytes are declared as image/jpeg for every accepted source extension, including
            // .png, .bmp and .gif.
            collectionItems.Add(new ImageContent(imageBytes, "image/jpeg"));
            // Text and image go into a single user message, so the model receives the question
            // together with the picture.
            chatHistory.AddUserMessage(collectionItems);

            // MaxTokens caps the reply at 1000 tokens, so a long description may be cut off.
            var promptSettings = new OpenAIPromptExecutionSettings()
            {
                MaxTokens = 1000,
            };
            {
                var response = await _visionService.GetChatMessageContentAsync(chatHistory, promptSettings);
                {
                    var diagnosticData = new DiagnosticData.MessageDiagnosticData()
                    { PromptSettings = promptSettings };
                    response.PopulateDiagnosticData(diagnosticData, InternalChatVisionLanguageModel.PixTral_12B_Vision.ToLanguageModel());
                    var funcData = $"AI model called to transcribe image media: File='{FilePath}', DiagnosticData=\n{JsonHelper.Serialize(diagnosticData, Newtonsoft.Json.Formatting.Indented)}";
                    AnotarLogger.Debug(funcData);
                }

                // A null Content becomes "" and is then replaced by the fallback message, so the
                // method never returns an empty string.
                string responseContent = response.Content ?? "";
                if (string.IsNullOrWhiteSpace(responseContent))
                {
                    responseContent = "No text content found in the image.";
                }
                return responseContent;
            }
        }
    }
}
