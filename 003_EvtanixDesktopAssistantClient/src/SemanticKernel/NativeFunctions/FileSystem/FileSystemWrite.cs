/*
 * Exposes kernel functions that change the chatroom's sandbox: writing a file, creating
 * directories, moving or copying, and deleting. Every caller path is resolved through
 * Helper.GetSandboxedPath with the chatroomId before any disk access. Each operation logs the
 * caller's original path. Functions taking several paths split on semicolons, trim each entry and
 * process the entries in order. A failed check throws at that entry, and entries handled before it
 * stay applied. Failures are logged as warnings and then thrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.SemanticKernel;
using Newtonsoft.Json;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions.FileSystem
{
    [Description("Write, modify or delete files and directories")]
    public class FileSystemWrite
    {
        private static NLog.Logger AnotarLogger = NLog.LogManager.GetCurrentClassLogger();

        [KernelFunction]
        [Description("Write a file")]
        public async Task WriteFile
        (
        [Description("Destination file (parent directories are automatically created). Path must be in double quotes and start with \"./\"")] string path,
        [Description("File content")] string content,
        [Description("Leave this field blank")] string chatroomId = ""
        )
        {
            string sandboxedPath = Helper.GetSandboxedPath(path, chatroomId);
            // Only an existing read-only file is rejected; a path with no file passes and is
            // created below.
            if (File.Exists(sandboxedPath) && File.GetAttributes(sandboxedPath).HasFlag(FileAttributes.ReadOnly))
            {
                var text1 = $"tool 'FileSystem' failed to write file because it is read-only: {path}";
                AnotarLogger.Warn(text1);
                throw new UnauthorizedAccessException($"Failed to write file because it is read-only: {path}");
            }

            // Creates any missing parent directories; this does nothing when they already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(sandboxedPath));
            // File.Create truncates an existing file, so the new content replaces the old rather
            // than being appended.
            using (FileStream stream = File.Create(sandboxedPath))
            {
                // Encoding.GetBytes emits no byte order mark, so the file holds plain UTF-8 bytes.
                byte[] encodedText = Encoding.UTF8.GetBytes(content);
                await stream.WriteAsync(encodedText, 0, encodedText.Length).ConfigureAwait(false);
                {
                    var text = $"tool 'FileSystem' wrote file '{path}'";
                    AnotarLogger.Info(text);
                }
            }
        }

        [KernelFunction]
        [Description("Create directories")]
        public void CreateDirectory
        (
        [Description("Directory to create. You can enter several paths separated by semicolon. All paths must start with \"./\"")] string paths,
        [Description("Leave this field blank")] string chatroomId = ""
        )
        {
            // "a; b" yields "a" and "b". A trailing semicolon produces an empty entry that is
            // still resolved and processed.
            foreach (var trimmedPath in paths.Split(";").Select(p => p.Trim()))
            {
                string sandboxedPath = Helper.GetSandboxedPath(trimmedPath, chatroomId);
                // An existing directory is treated as an error here, even though
                // Directory.CreateDirectory alone would accept it.
                if (Directory.Exists(sandboxedPath))
                {
                    var text1 = $"tool 'FileSystem' failed to create directory because it already exists: {trimmedPath}";
                    AnotarLogger.Warn(text1);
                    throw new IOException($"Failed to create directory because it already exists: {trimmedPath}");
                }

                Directory.CreateDirectory(sandboxedPath);

                var text = $"tool 'FileSystem' created directory '{trimmedPath}'";
                AnotarLogger.Info(text);
            }
        }

        [KernelFunction]
        [Description("Move, rename or copy files or directories")]
        public void MoveOrCopy
        (
        [Description("Source file or directory. You can enter several paths separated by semicolon. All paths must start with \"./\"")] string sourcePaths,
        [Description("Destination file or directory (parent directories are automatically created). You can enter several paths separated by semicolon. All paths must start with \"./\"")] string destinationPaths,
        [Description("If true, the source file or directory is copied instead of moved")] bool Copy = false,
        [Description("Leave this field blank")] string chatroomId = ""
        )
        {
            // Sources and destinations are paired by index, so the first source goes to the first
            // destination.
            var sourcePathList = sourcePaths.Split(";").Select(p => p.Trim()).ToArray();
            var destinationPathList = destinationPaths.Split(";").Select(p => p.Trim()).ToArray();

            // With "a;b" as sources and "c" as destination, the counts are 2 and 1, and this
            // throws before any entry is moved.
            if (sourcePathList.Length != destinationPathList.Length)
            {
                var text1 = $"tool 'FileSystem' failed to move file or directory because the number of source paths ({sourcePathList.Length}) does not match the number of destination paths ({destinationPathList.Length})";
                AnotarLogger.Warn(text1);
                throw new ArgumentException($"Failed to move file or directory because the number of source paths ({sourcePathList.Length}) does not match the number of destination paths ({destinationPathList.Length})");
            }

            for (int i = 0; i < sourcePathList.Length; i++)
            {
                string sourcePath = sourcePathList[i];
                string destinationPath = destinationPathList[i];

                string sourceSandboxedPath = Helper.GetSandboxedPath(sourcePath, chatroomId);
                string destinationSandboxedPath = Helper.GetSandboxedPath(destinationPath, chatroomId);


                if (!File.Exists(sourceSandboxedPath) && !Directory.Exists(sourceSandboxedPath))
                {
                    var text1 = $"tool 'FileSystem' failed to move file or directory because it does not exist: {sourcePath}";
                    AnotarLogger.Warn(text1);
                    throw new FileNotFoundException($"Failed to move file or directory because it does not exist: {sourcePath}");
                }

                // The destination must not exist yet, so no file or directory is ever overwritten.
                if (File.Exists(destinationSandboxedPath) || Directory.Exists(destinationSandboxedPath))
                {
                    var text1 = $"tool 'FileSystem' failed to move file or directory because the destination already exists: {destinationPath}";
                    AnotarLogger.Warn(text1);
                    throw new IOException($"Failed to move file or directory because the destination already exists: {destinationPath}");
                }

                // Ensures the destination's parent directories exist before the copy or move.
                Directory.CreateDirectory(Path.GetDirectoryName(destinationSandboxedPath));

                if (Copy)
                {
                    // Files are copied with File.Copy; anything else is taken as a directory and
                    // passed to FileHelper.CopyDirectory.
                    if (File.Exists(sourceSandboxedPath))
                        File.Copy(sourceSandboxedPath, destinationSandboxedPath);
                    else
                        FileHelper.CopyDirectory(sourceSandboxedPath, destinationSandboxedPath, false);
                    {
                        var text = $"tool 'FileSystem' copied file or directory '{sourcePath}' to '{destinationPath}'";
                        AnotarLogger.Info(text);
                    }
                }
                else
                {
                    // Directory.Move is used for both files and directories, since it also accepts
                    // a file path as its source.
                    Directory.Move(sourceSandboxedPath, destinationSandboxedPath);
                    {
                        var text = $"tool 'FileSystem' moved file or directory '{sourcePath}' to '{destinationPath}'";
                        AnotarLogger.Info(text);
                    }
                }
            }
        }

        [KernelFunction]
        [Description("Delete files or directories")]
        public void Delete
        (
        [Description("File or directory to delete. You can enter several paths separated by semicolon. All paths must start with \"./\"")] string paths,
        [Description("Leave this field blank")] string chatroomId = ""
        )
        {
            foreach (var trimmedPath in paths.Split(";").Select(p => p.Trim()))
            {
                string sandboxedPath = Helper.GetSandboxedPath(trimmedPath, chatroomId);
                // The entry must exist as either a file or a directory, or it fails before
                // anything at that entry is deleted.
                if (!File.Exists(sandboxedPath) && !Directory.Exists(sandboxedPath))
                {
                    var text1 = $"tool 'FileSystem' failed to delete file or directory because it does not exist: {trimmedPath}";
                    AnotarLogger.Warn(text1);
                    throw new FileNotFoundException($"Failed to delete file or directory because it does not exist: {trimmedPath}");
                }

                // Files are checked first. A directory is deleted recursively, together with all
                // of its contents.
                if (File.Exists(sandboxedPath))
                    File.Delete(sandboxedPath);
                else
                    Directory.Delete(sandboxedPath, true);

                var text = $"tool 'FileSystem' deleted file or directory '{trimmedPath}'";
                AnotarLogger.Info(text);
            }
        }
    }
}
