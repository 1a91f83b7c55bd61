/*
 * Creates a directory junction by running mklink /J in a hidden cmd process, after checking that
 * the target exists, both paths are absolute and distinct, and neither contains a double quote.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Evtanix.DesktopAssistant.Client.Helpers
{
    public static class DirectoryHelper
    {
        public static void CreateLink(string JunctionPath, string TargetPath)
        {
            if (!Directory.Exists(TargetPath))
            {
                throw new DirectoryNotFoundException("Target path does not exist or is not a directory.");
            }

            if (!Path.IsPathRooted(JunctionPath))
            {
                throw new ArgumentException("Junction path must be an absolute path.", nameof(JunctionPath));
            }

            if (!Path.IsPathRooted(TargetPath))
            {
                throw new ArgumentException("Target path must be an absolute path.", nameof(TargetPath));
            }

            // Both paths are normalised first, so C:\data\..\x and C:\x count as the same path.
            if (Path.GetFullPath(JunctionPath) == Path.GetFullPath(TargetPath))
            {
                throw new ArgumentException("Junction path and target path must be different.", nameof(JunctionPath));
            }

            // Each path is wrapped in double quotes on the cmd command line, so a quote inside one
            // would end that argument early and change how cmd splits the command.
            if (JunctionPath.Contains('"') || TargetPath.Contains('"'))
            {
                throw new ArgumentException("Paths must not contain quotes.", nameof(JunctionPath));
            }
            
            // Weirdly can't find a better API for this in .NET, so using cmd to run mklink
            using (var process = new Process())
            {
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.Arguments = $"/c mklink /J \"{JunctionPath}\" \"{TargetPath}\"";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                process.WaitForExit();
                // mklink reports failure only through its exit code; its output is not redirected,
                // so the exception carries just the code.
                if (process.ExitCode != 0)
                {
                    throw new IOException($"Failed to create junction. Exit code: {process.ExitCode}");
                }
            }
        }
    }
}
