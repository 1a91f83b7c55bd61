using System.ComponentModel;
using System.Globalization;
using System.Text;
using ExcelDataReader;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Read Excel files (.xlsx, .xls)")]
public class XlsxRead
{
    private static readonly NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions.XlsxRead");

    private const int MAX_ROWS = 1000;

    /// <summary>
    /// One sheet: the first row gives the column names, the other non-empty rows are the data.
    /// </summary>
    private class Sheet
    {
        public string Name { get; set; } = "";
        public List<string> Columns { get; set; } = new();
        public List<object?[]> Rows { get; set; } = new();
    }

    static XlsxRead()
    {
        // Old .xls files use Windows code pages.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    [KernelFunction]
    [Description("Get the sheets of an Excel file with their columns and number of data rows")]
    public async Task<string> GetShema(
        [Description("Path to the Excel file, must start with \"./\"")]
        string xlsxFilePath,
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        var sheets = await ReadSheetsAsync(xlsxFilePath, chatroomId);
        return JsonHelper.Serialize(sheets.ToDictionary(
            s => s.Name,
            s => new { columns = s.Columns, rowCount = s.Rows.Count }));
    }

    [KernelFunction]
    [Description("Get rows of a sheet of an Excel file in JSON format, each row as an object keyed by column name")]
    public async Task<string> Fetch(
        [Description("Path to the Excel file, must start with \"./\"")]
        string xlsxFilePath,
        [Description("Name of the sheet, leave blank for the first sheet")]
        string sheetName = "",
        [Description("Number of the first data row to return, starting at 1 (the header row is not counted)")]
        int startRow = 1,
        [Description("Maximum number of rows to return (at most 1000)")]
        int maxRows = 100,
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        var sheets = await ReadSheetsAsync(xlsxFilePath, chatroomId);
        var sheet = string.IsNullOrWhiteSpace(sheetName)
            ? sheets.FirstOrDefault()
            : sheets.FirstOrDefault(s => s.Name == sheetName) ?? sheets.FirstOrDefault(s => string.Equals(s.Name, sheetName.Trim(), StringComparison.OrdinalIgnoreCase));
        if (sheet is null)
        {
            throw new ArgumentException($"Sheet '{sheetName}' not found, available sheets: {string.Join(", ", sheets.Select(s => $"'{s.Name}'"))}");
        }

        startRow = Math.Max(1, startRow);
        maxRows = Math.Clamp(maxRows, 1, MAX_ROWS);
        var rows = sheet.Rows
            .Skip(startRow - 1)
            .Take(maxRows)
            .Select(row =>
            {
                var item = new Dictionary<string, object?>();
                for (var i = 0; i < row.Length; i++)
                {
                    if (i < sheet.Columns.Count) item[sheet.Columns[i]] = row[i];
                    else if (row[i] is not null) item[$"Column{i + 1}"] = row[i];
                }
                return item;
            })
            .ToList();

        AnotarLogger.Info($"tool 'XlsxRead' fetched rows: file='{xlsxFilePath}', sheet='{sheet.Name}', startRow='{startRow}', count='{rows.Count}'");

        return JsonHelper.Serialize(new { sheet = sheet.Name, totalRows = sheet.Rows.Count, startRow, rows });
    }

    private static Task<List<Sheet>> ReadSheetsAsync(string FilePath, string ChatroomId)
    {
        var sandboxedPath = Helper.GetSandboxedPath(FilePath, ChatroomId);
        return Task.Run(() => ReadSheets(sandboxedPath));
    }

    private static List<Sheet> ReadSheets(string FilePath)
    {
        // Shared read access so a workbook open in Excel can still be read.
        using var stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var reader = ExcelReaderFactory.CreateReader(stream);

        var sheets = new List<Sheet>();
        do
        {
            var sheet = new Sheet { Name = reader.Name ?? $"Sheet{sheets.Count + 1}" };
            var isHeader = true;
            while (reader.Read())
            {
                var values = new object?[reader.FieldCount];
                for (var i = 0; i < values.Length; i++) values[i] = ToJsonValue(reader.GetValue(i));
                if (values.All(v => v is null)) continue;

                if (isHeader)
                {
                    sheet.Columns = GetColumnNames(values);
                    isHeader = false;
                }
                else
                {
                    sheet.Rows.Add(values);
                }
            }
            sheets.Add(sheet);
        } while (reader.NextResult());

        return sheets;
    }

    /// <summary>
    /// Column names from the header row: trailing empty cells are dropped, other empty cells are
    /// named "ColumnN" and duplicates get a "_2", "_3"... suffix.
    /// </summary>
    private static List<string> GetColumnNames(object?[] Header)
    {
        var count = Header.Length;
        while (count > 0 && Header[count - 1] is null) count--;

        var names = new List<string>();
        for (var i = 0; i < count; i++)
        {
            var name = Convert.ToString(Header[i], CultureInfo.InvariantCulture)?.Trim();
            if (string.IsNullOrEmpty(name)) name = $"Column{i + 1}";
            var unique = name;
            for (var n = 2; names.Contains(unique); n++) unique = $"{name}_{n}";
            names.Add(unique);
        }
        return names;
    }

    private static object? ToJsonValue(object? Value) => Value switch
    {
        null or DBNull => null,
        string s => s.Length == 0 ? null : s,
        double d when d == Math.Floor(d) && Math.Abs(d) < 1e15 => (long)d,
        DateTime dt => dt.TimeOfDay == TimeSpan.Zero ? dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : dt.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
        TimeSpan ts => ts.ToString("c", CultureInfo.InvariantCulture),
        _ => Value
    };
}
