/*
 * Wraps the DuckDB command line: it downloads and unzips the Windows CLI into a third-party folder
 * when missing, installs registered extensions, and runs SQL by launching the executable on an
 * in-memory database with JSON output. All state is static and shared: RequireExtension fills a
 * set that InstallExtensionsAsync compares against the extensions it has installed, and a flag
 * makes RunQueryAsync refuse to run while InstallAsync is in progress. RunQueryAsync calls itself
 * with installation turned off to list and install extensions.
 */
using NLog;
using Evtanix.DesktopAssistant.Core.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Wrappers
{
    public static class DuckDbWrapper
    {
        private static readonly Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Wrappers.DuckDbWrapper");

        /// <summary>
        /// Ends with a backslash, so file names and the extension directory can be appended
        /// directly.
        /// </summary>
        private static readonly string INSTALL_PATH = AppUtils.GetThirdPartyPath(true) + $@"DuckDB_v1.0.0\";
        // DUCKDB_PATH names another DuckDB command line (e.g. the stand-in of stubs/DuckDbCli).
        private static string DUCKDB_EXE_PATH => Environment.GetEnvironmentVariable("DUCKDB_PATH") is { Length: > 0 } path ? path : INSTALL_PATH + "duckdb.exe";
        private const string DOWNLOAD_URL = "https://github.com/duckdb/duckdb/releases/download/v1.0.0/duckdb_cli-windows-amd64.zip";

        private static HashSet<string> _requiredExtentions = new HashSet<string>();
        private static HashSet<string> _installedExtentions = new HashSet<string>();

        private static bool _isInstalling = false;

        /// <summary>
        /// Property names are lower case to match the column names of the JSON rows returned by the
        /// duckdb_extensions() query.
        /// </summary>
        private class DuckDbExtension
        {
            public string extension_name { get; set; } = "";
            public bool installed { get; set; }
        }

        public static async Task InstallAsync()
        {
            // Set for the whole download and extraction and cleared in finally, so RunQueryAsync
            // rejects queries meanwhile even when installation fails.
            _isInstalling = true;

            try
            {
                // A fixed temp file name; FileMode.Create overwrites any leftover file from an
                // earlier run.
                var tempZip = Path.Combine(Path.GetTempPath(), "duckdb.zip");

                AnotarLogger.Info($"downloading DuckDB from '{DOWNLOAD_URL}' to '{tempZip}'");

                using (var httpClient = new HttpClient())
                {
                    var response = await httpClient.GetAsync(DOWNLOAD_URL);
                    response.EnsureSuccessStatusCode();

                    using var fileStream = new FileStream(tempZip, FileMode.Create, FileAccess.Write, FileShare.None);
                    await response.Content.CopyToAsync(fileStream);
                }

                AnotarLogger.Info($"extracting DuckDB from '{tempZip}' to '{INSTALL_PATH}'");

                // ZipFile.ExtractToDirectory is synchronous, so it runs on the thread pool to keep
                // this method awaitable.
                await Task.Run(() => ZipFile.ExtractToDirectory(tempZip, INSTALL_PATH));

                AnotarLogger.Info($"deleting temporary file '{tempZip}'");

                File.Delete(tempZip);

                AnotarLogger.Info($"DuckDB installed successfully");
            }
            catch (Exception ex)
            {
                AnotarLogger.ErrorException($"failed to install DuckDB", ex);
                throw;
            }
            finally
            {
                _isInstalling = false;
            }
        }

        /// <summary>
        /// Failures are already logged by InstallAsync; this only turns them into false.
        /// </summary>
        public static async Task<bool> TryInstallAsync()
        {
            try
            {
                await InstallAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks only the executable path, which is the DUCKDB_PATH file when that variable is
        /// set.
        /// </summary>
        public static bool IsInstalled()
        {
            return File.Exists(DUCKDB_EXE_PATH);
        }

        public static void RequireExtension(string ExtensionName)
        {
            _requiredExtentions.Add(ExtensionName);
        }

        public static async Task<string> RunQueryAsync(string Query, string WorkingDirectory = "", bool InstallIfNeeded = true)
        {
            if (_isInstalling)
                throw new Exception("DuckDB is currently being installed, please try again later");

            if (InstallIfNeeded)
            {
                if (!IsInstalled())
                    await InstallAsync();

                await InstallExtensionsAsync();
            }

            if (!IsInstalled())
                throw new Exception("DuckDB is not installed");

            // Makes INSTALL and extension loading use the folder under INSTALL_PATH, even when
            // DUCKDB_PATH points elsewhere.
            Query = $"SET extension_directory = '{INSTALL_PATH}';\n" + Query;

            AnotarLogger.Info($"running DuckDB query: " + Query);

            // The query becomes one quoted argument; ":memory:" keeps no database file and "-json"
            // yields the JSON that InstallExtensionsAsync deserializes.
            var result = await CommandLineHelper.ExecuteAsync(DUCKDB_EXE_PATH, $@":memory: -json ""{EscapeArgument(Query)}""", WorkingDirectory);

            if (result.ExitCode != 0)
                throw new Exception("Failed to run DuckDB query: " + result.StandardError);

            return result.StandardOutput ?? "";
        }

        /// <summary>
        /// Applies Windows argument quoting: backslashes before a quote are doubled and the quote
        /// escaped, so a\"b becomes a\\\"b; other backslashes stay as they are.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            var builder = new StringBuilder();
            var backslashes = 0;

            foreach (var c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                    builder.Append('\\', backslashes * 2 + 1);
                else
                    builder.Append('\\', backslashes);

                builder.Append(c);
                backslashes = 0;
            }

            // Trailing backslashes sit before the closing quote added by the caller, so they are
            // doubled: C:\dir\ becomes C:\dir\\.
            builder.Append('\\', backslashes * 2);

            return builder.ToString();
        }

        private static async Task InstallExtensionsAsync()
        {
            // Deferred query: the difference is computed again when counted and when looped.
            var extensionsToInstall = _requiredExtentions.Except(_installedExtentions);
            if (extensionsToInstall.Count() == 0)
                return;

            // Passes false so this call does not re-enter InstallExtensionsAsync.
            var result = await RunQueryAsync("SELECT extension_name, installed FROM duckdb_extensions();", "", false);

            var extensions = JsonHelper.Deserialize<List<DuckDbExtension>>(result);

            foreach (var extension in extensionsToInstall)
            {
                // True when no row has this name with installed set, including when DuckDB does
                // not list the name at all.
                if (extensions.Count(x => x.extension_name == extension && x.installed) == 0)
                {
                    AnotarLogger.Info($"installing DuckDB extension: '{extension}'");

                    await RunQueryAsync($"INSTALL {extension};", "", false);

                    _installedExtentions.Add(extension);
                }
            }
        }
    }
}
