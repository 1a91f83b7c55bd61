/*
 * Lets the model query CSV files with DuckDB SQL, limited to the chat room's folder. GetShema runs
 * DESCRIBE on one sandboxed path and reshapes the rows into a column-to-type map. Fetch passes the
 * query through Sanitize, which rewrites each quoted .csv path to its sandboxed form and prefixes
 * settings that restrict file access, before DuckDbWrapper runs it.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Read CSV files with SQL queries")]
public class CsvRead
{
    /// <summary>
    /// Property names match the keys of DuckDB's DESCRIBE rows, so the JSON binds without mapping.
    /// </summary>
    private class DuckDbSchema
    {
        public string column_name { get; set; } = "";
        public string column_type { get; set; } = "";
    }

    [KernelFunction]
    [Description("Get the schema (columns) of a CSV file")]
    public async Task<string> GetShema(
        [Description("Path to the CSV file, must start with \"./\"")]
        string csvFilePath,
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        string sandboxedPath = Helper.GetSandboxedPath(csvFilePath, chatroomId);
        // Single quotes in the path are doubled so it stays one SQL string literal.
        var result = await DuckDbWrapper.RunQueryAsync($"DESCRIBE FROM '{sandboxedPath.Replace("'", "''")}'", AppUtils.GetSandboxedFileSystemPath(chatroomId), true);
        var schema = JsonHelper.Deserialize<List<DuckDbSchema>>(result) ?? throw new Exception($"Failed to get schema from CSV file '{sandboxedPath}'");
        // The result looks like {"Id":"BIGINT"}; ToDictionary throws if two columns share a name.
        return JsonHelper.Serialize(schema.ToDictionary(x => x.column_name, x => x.column_type));
    }

    [KernelFunction]
    [Description("Run a SQL query on one or more CSV files and return the result in JSON format")]
    public async Task<string> Fetch(
        [Description("SQL query to run on the CSV file(s) (e.g. \"SELECT T1.C, T2.C FROM './T1.csv' JOIN './T2.csv' ON T1.Id = T2.Id;\"). Each path must start with \"./\" and be surrounded by single quotes. Use PostgreSQL dialect")]
        string sqlQuery,
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        sqlQuery = Sanitize(sqlQuery, chatroomId);
        return await DuckDbWrapper.RunQueryAsync(sqlQuery, AppUtils.GetSandboxedFileSystemPath(chatroomId), true);
    }

    private static string Sanitize(string sqlQuery, string chatroomId)
    {
        // A path closed by a double quote or followed by a space is rejected, since only paths
        // ending in .csv' are found below.
        if (sqlQuery.Contains(".csv\"") || sqlQuery.Contains(".csv "))
        {
            throw new ArgumentException($"Invalid SQL query: query='{sqlQuery}', reason='CSV file path must be surrounded by single quotes'");
        }

        int fixes = 0;
        // Splitting on .csv' leaves each path's start at the end of a piece: "FROM './a.csv' JOIN
        // './b.csv' ON x" gives "FROM './a", " JOIN './b" and " ON x"; the last piece holds no
        // path and is skipped.
        foreach (var part in sqlQuery.Split(".csv'").SkipLast(1))
        {
            int startQuoteIndex = part.LastIndexOf("'");
            if (startQuoteIndex == -1)
            {
                throw new ArgumentException($"Invalid SQL query: query='{sqlQuery}', reason='missing opening quote for CSV file path'");
            }
            var strFilePath = part.Substring(startQuoteIndex + 1) + ".csv";
            var fixedStrFilePath = Helper.GetSandboxedPath(strFilePath, chatroomId);
            // Every occurrence of the quoted path is replaced, while the fix count rises once per
            // piece.
            sqlQuery = sqlQuery.Replace($"'{strFilePath}'", $"'{fixedStrFilePath}'");
            fixes += 1;
        }

        if (fixes == 0)
        {
            throw new ArgumentException($"Invalid SQL query: query='{sqlQuery}', reason='the query must contain at least one CSV file path'");
        }

        // The engine itself keeps every file the query reads inside the room's folder.
        return $"SET allowed_directories = ['{AppUtils.GetSandboxedFileSystemPath(chatroomId).Replace("'", "''")}']; SET enable_external_access = false; {sqlQuery}";
    }
}
