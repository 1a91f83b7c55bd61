/*
 * Exposes two kernel functions that read from the chatroom's sandbox: one returns a file's full
 * text, the other a JSON tree of a directory. Both resolve the caller's path through
 * Helper.GetSandboxedPath with the chatroomId before touching the disk. The tree is built by the
 * Folder type with MAX_FILE_SYSTEM_OBJECTS as a limit. The injected IFileDescriptor is handed to
 * Folder only when summaries are requested.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.SemanticKernel;
using Newtonsoft.Json;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using Evtanix.DesktopAssistant.Core.Services;
namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions.FileSystem
{
    [Description("Read files and directories")]
    public class FileSystemRead
    {
        private static NLog.Logger AnotarLogger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IFileDescriptor _fileDescriptor;

        /// <summary>
        /// Passed to the Folder constructor in GetDirectoryTree as a limit on the tree it builds.
        /// </summary>
        private const int MAX_FILE_SYSTEM_OBJECTS = 100;

        public FileSystemRead(IFileDescriptor FileDescriptor)
        {
            this._fileDescriptor = FileDescriptor;
        }

        [KernelFunction]
        [Description("Read file content")]
        public async Task<string> ReadFile
        (
        [Description("Source file. Path must be in double quotes and start with \"./\"")] string path,
        [Description("Leave this field blank")] string chatroomId = ""
        )
        {
            // A missing file makes File.OpenText throw, and the using block disposes the reader
            // after the read.
            using (StreamReader reader = File.OpenText(Helper.GetSandboxedPath(path, chatroomId)))
            {
                // Reads the whole file into one string, with no size limit applied here.
                var output = await reader.ReadToEndAsync().ConfigureAwait(false);
                {
                    var text = $"tool 'FileSystem' read file '{path}'";
                    AnotarLogger.Info(text);
                    return output;
                }
            }
        }

        [KernelFunction]
        [Description("Get directory tree in JSON format")]
        public string GetDirectoryTree
        (
        [Description("Directory to get the tree from. Path must be in double quotes and start with \"./\"")] string path,
        [Description("Set to true to get the tree recursively")] bool recursive = true,
        [Description("Set to true to get a summary of the contents of each file")] bool withSummaries = false,
        [Description("Leave this field blank")] string chatroomId = ""
        )
        {
            string sandboxedPath = Helper.GetSandboxedPath(path, chatroomId);
            if (!Directory.Exists(sandboxedPath))
            {
                // A missing directory is only an error when the path differs from the sandbox
                // root. If the request resolves to the same path as an empty one, an empty Folder
                // is serialized instead of throwing.
                if (sandboxedPath == Helper.GetSandboxedPath("", chatroomId))
                    return JsonHelper.Serialize(new Folder());
                else
                {
                    var text1 = $"tool 'FileSystem' failed to get directory tree because the directory does not exist: {path}";
                    AnotarLogger.Warn(text1);
                    throw new DirectoryNotFoundException($"Failed to get directory tree because the directory does not exist: {path}");
                }
            }

            // When withSummaries is false, null is passed so Folder receives no descriptor to
            // summarize with.
            var output = JsonHelper.Serialize(new Folder(sandboxedPath, recursive, true, MAX_FILE_SYSTEM_OBJECTS,
                                                  withSummaries ? _fileDescriptor : null, null));

            var text2 = $"tool 'FileSystem' got directory tree from '{path}'";
            AnotarLogger.Info(text2);
            return output;
        }
    }
}
