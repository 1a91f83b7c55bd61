using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.SemanticKernel.FunctionInvocationFilters;
using Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;
using Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions.FileSystem;
using Evtanix.DesktopAssistant.Client.Services;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Connectors.OpenAI;

namespace Evtanix.DesktopAssistant.Tests;

/// <summary>
/// The built-in tools as the kernel calls them. In the StandIn collection so that no other test
/// sets EVTANIX_APPDATA meanwhile.
/// </summary>
[Collection(nameof(StandIn))]
public class ToolTests(StandIn StandIn)
{
	/// <summary>
	/// Kernel holding only the given tool, under the plugin name that the later calls use.
	/// </summary>
	private static Kernel With(object Tool, string Name)
	{
		var kernel = new Kernel();
		kernel.Plugins.AddFromObject(Tool, Name);
		return kernel;
	}

	/// <summary>
	/// Invokes one function and returns its result as text, so tests can compare strings or parse
	/// JSON.
	/// </summary>
	private static async Task<string> Call(Kernel Kernel, string Plugin, string Function, KernelArguments Arguments)
		=> (await Kernel.InvokeAsync(Plugin, Function, Arguments)).ToString();

	/// <summary>
	/// Backslashes in the sandbox path become slashes so tests can append relative parts such as
	/// notes/a.txt directly. The whole data folder is deleted and the variable cleared even when
	/// the test fails.
	/// </summary>
	private static async Task InAppData(Func<string, Task> Test)
	{
		var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
		Environment.SetEnvironmentVariable("EVTANIX_APPDATA", root);
		try { await Test(AppUtils.GetSandboxedFileSystemPath("room1").Replace('\\', '/')); }
		finally { Environment.SetEnvironmentVariable("EVTANIX_APPDATA", null); Directory.Delete(root, true); }
	}

	[Fact]
	public Task Sandbox_MapsRoomPathsInside_AndRefusesTraversalAndDrivePaths() => InAppData(sandbox =>
	{
		// ./a/b.txt maps to the sandbox path plus a/b.txt. Parent steps in either slash style,
		// including a/../b, which would resolve back inside, and a drive path are all refused with
		// UnauthorizedAccessException.
		Assert.Equal(sandbox + "a/b.txt", Helper.GetSandboxedPath("./a/b.txt", "room1"));
		foreach (var path in new[] { "../x", "..\\x", "a/../b", "C:/x" })
			Assert.Throws<UnauthorizedAccessException>(() => Helper.GetSandboxedPath(path, "room1"));

		// In a command line each ./ path, quoted or not, is rewritten into the sandbox and its
		// quotes are kept. A parent step, an absolute path or a quoted drive path containing a
		// space is refused.
		Assert.Equal($"-i {sandbox}in.mp3 \"{sandbox}out.wav\"", Helper.SanitizeCommandLine("-i ./in.mp3 \"./out.wav\"", "room1"));
		foreach (var line in new[] { "-i ../x", "-i /etc/passwd", "-i \"C:\\a b\\c\"" })
			Assert.Throws<UnauthorizedAccessException>(() => Helper.SanitizeCommandLine(line, "room1"));
		return Task.CompletedTask;
	});

	[Fact]
	public Task Sandbox_RefusesAbsolutePathsAndEveryParentStep() => InAppData(_ =>
	{
		// These cases only require some exception to be thrown. For single paths they are a rooted
		// path, a bare .. and ./..; for command lines they are a trailing .., backslash parent
		// steps and a home-relative ~/ path.
		foreach (var path in new[] { "/etc/passwd", "..", "./.." })
			Assert.ThrowsAny<Exception>(() => Helper.GetSandboxedPath(path, "room1"));
		foreach (var line in new[] { "a ./all.7z ..", "-i ..\\..\\x", "-i ~/x" })
			Assert.ThrowsAny<Exception>(() => Helper.SanitizeCommandLine(line, "room1"));
		return Task.CompletedTask;
	});

	[Fact]
	public Task FileSystem_WritesReadsListsMovesCopiesAndDeletes_InTheInjectedRoom() => InAppData(async sandbox =>
	{
		var kernel = new Kernel();
		kernel.Plugins.AddFromObject(new FileSystemWrite(), "Write");
		kernel.Plugins.AddFromObject(new FileSystemRead(null!), "Read");
		// The filter adds chatroomId room1 to every call, so the calls below that give no room id
		// still resolve their paths in room1.
		kernel.FunctionInvocationFilters.Add(new ContextEnricherFunctionInvocationFilter(new KernelArguments { ["chatroomId"] = "room1" }));
		Task<string> Do(string Plugin, string Function, KernelArguments Arguments) => Call(kernel, Plugin, Function, Arguments);

		// The model's own chatroomId is overwritten by the injected one.
		await Do("Write", "WriteFile", new() { ["path"] = "./notes/a.txt", ["content"] = "hello", ["chatroomId"] = "other" });
		Assert.Equal("hello", File.ReadAllText(sandbox + "notes/a.txt"));
		Assert.Equal("hello", await Do("Read", "ReadFile", new() { ["path"] = "./notes/a.txt" }));

		// The copy leaves a.txt in place and makes b.txt at the root. The following move carries
		// the whole notes folder, so a.txt ends up at old/notes/a.txt and notes is gone.
		await Do("Write", "MoveOrCopy", new() { ["sourcePaths"] = "./notes/a.txt", ["destinationPaths"] = "./b.txt", ["Copy"] = true });
		await Do("Write", "MoveOrCopy", new() { ["sourcePaths"] = "./notes", ["destinationPaths"] = "./old/notes" });
		// The tree lists the root's Files and then its Folders, each nested with its own Files and
		// Folders. Here b.txt is the only root file, and old holds notes, which holds a.txt.
		var tree = JsonNode.Parse(await Do("Read", "GetDirectoryTree", new() { ["path"] = "./" }))!;
		Assert.Equal("b.txt", (string?)tree["Files"]![0]!["Name"]);
		Assert.Equal("a.txt", (string?)tree["Folders"]![0]!["Folders"]![0]!["Files"]![0]!["Name"]);
		Assert.False(Directory.Exists(sandbox + "notes"));

		// Moving onto an existing file is an IOException, and two semicolon-separated sources
		// against one destination is an ArgumentException. A missing folder and a path outside the
		// room each raise their own exception type.
		await Assert.ThrowsAsync<IOException>(() => Do("Write", "MoveOrCopy", new() { ["sourcePaths"] = "./b.txt", ["destinationPaths"] = "./old/notes/a.txt" }));
		await Assert.ThrowsAsync<ArgumentException>(() => Do("Write", "MoveOrCopy", new() { ["sourcePaths"] = "./b.txt; ./old", ["destinationPaths"] = "./c.txt" }));
		await Assert.ThrowsAsync<DirectoryNotFoundException>(() => Do("Read", "GetDirectoryTree", new() { ["path"] = "./none" }));
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Do("Write", "WriteFile", new() { ["path"] = "../x.txt", ["content"] = "out" }));
		// A read-only file must not be overwritten. The attribute is cleared again before the test
		// goes on.
		File.SetAttributes(sandbox + "b.txt", FileAttributes.ReadOnly);
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Do("Write", "WriteFile", new() { ["path"] = "./b.txt", ["content"] = "over" }));
		File.SetAttributes(sandbox + "b.txt", FileAttributes.Normal);

		// Delete takes a semicolon-separated list and removes a folder with its contents, which
		// leaves the sandbox empty. Deleting the same file again raises FileNotFoundException.
		await Do("Write", "Delete", new() { ["paths"] = "./b.txt; ./old" });
		Assert.Empty(Directory.EnumerateFileSystemEntries(sandbox));
		await Assert.ThrowsAsync<FileNotFoundException>(() => Do("Write", "Delete", new() { ["paths"] = "./b.txt" }));
	});

	[Fact]
	public Task FileSystemExecute_RunsTheRoomsProgramInTheRoom_AndRefusesArgumentsOutsideIt() => InAppData(async sandbox =>
	{
		// The script prints the byte count of the file given as its argument. hello is 5 bytes, so
		// stdout should read 5 with exit code 0; the owner's execute bit is set so the script can
		// be run.
		File.WriteAllText(sandbox + "count.sh", "#!/bin/sh\nwc -c < \"$1\"\n");
		File.SetUnixFileMode(sandbox + "count.sh", UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
		File.WriteAllText(sandbox + "a.txt", "hello");
		var kernel = With(new FileSystemExecute(), "Execute");
		// Every run targets the room's own script and passes the room id itself, since this kernel
		// has no injecting filter; only the arguments vary.
		Task<string> Run(string Arguments) => Call(kernel, "Execute", "Run", new() { ["executablePath"] = "./count.sh", ["arguments"] = Arguments, ["chatroomId"] = "room1" });
		var result = JsonNode.Parse(await Run("./a.txt"))!;
		Assert.Equal(("5", 0), (((string?)result["stdout"])!.Trim(), (int)result["exitCode"]!));
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Run("/etc/hostname"));
	});

	[Fact]
	public async Task Calculator_EvaluatesEachSemicolonSeparatedExpression()
	{
		var kernel = With(new Calculator(), "Calculator");
		// Each expression is evaluated on its own: Cos(0) + Pow(2, 3) / (Sqrt(16) + 1) = 1 + 8 / 5
		// = 2.6, 7/2 = 3.5 and Pow(2, 10) = 1024. The results are joined with "; " even where the
		// input had no space, and an unknown name is an error.
		Assert.Equal("2.6; 3.5; 1024", await Call(kernel, "Calculator", "Eval", new() { ["expressions"] = "Cos(0) + Pow(2, 3) / (Sqrt(16) + 1); 7/2;Pow(2, 10)" }));
		await Assert.ThrowsAnyAsync<Exception>(() => Call(kernel, "Calculator", "Eval", new() { ["expressions"] = "1 + unknown" }));
	}

	[Fact]
	public async Task DateTimeCalculator_ConvertsZones_MeasuresAndShiftsDates_AndNamesDaysWeeksAndLeapYears()
	{
		var kernel = With(new DateTimeCalculator(), "Date");
		Task<string> Do(string Function, KernelArguments Arguments) => Call(kernel, "Date", Function, Arguments);

		// Windows and IANA zone names; New York is already on summer time, Berlin not yet.
		Assert.Equal("2025-03-15T18:29:43", await Do("ConvertTimeZone", new() { ["dateTime"] = "2025-03-15T13:29:43", ["sourceTimeZone"] = "Eastern Standard Time", ["targetTimeZone"] = "Central European Standard Time" }));
		Assert.Equal("2025-03-16T02:29:43", await Do("ConvertTimeZone", new() { ["dateTime"] = "2025-03-15T13:29:43", ["sourceTimeZone"] = "America/New_York", ["targetTimeZone"] = "Asia/Tokyo" }));

		// From 1 January to noon on 1 March 2024 is 31 + 29 days plus 12 hours, which is 60.5 days
		// or 1452 hours. The reversed range gives a negative -60 days.
		var duration = JsonNode.Parse(await Do("GetDuration", new() { ["startDateTime"] = "2024-01-01", ["endDateTime"] = "2024-03-01T12:00:00" }))!;
		Assert.Equal(("60.12:00:00", 60.5, 1452.0), ((string?)duration["DaysHoursMinutesSeconds"], (double)duration["TotalDays"]!, (double)duration["TotalHours"]!));
		Assert.Equal(-60.0, (double)JsonNode.Parse(await Do("GetDuration", new() { ["startDateTime"] = "2024-03-01", ["endDateTime"] = "2024-01-01" }))!["TotalDays"]!);

		// Months first (31 January + 1 month = 29 February), then days, then hours; asked of the model, which gives the optional values.
		var shifted = await Ask(new DateTimeCalculator(), "Date", "Please AddOrSubtract with dateTime=\"2024-01-31T10:00:00\" months=1 days=-1 hours=25.");
		// 31 January plus one month is 29 February 2024; one day less is 28 February at 10:00, and
		// 25 hours more is 29 February at 11:00, a Thursday in week 9. The braces are escaped
		// because the text is matched as a regular expression.
		Assert.Matches(@"AddOrSubtract gave \{""DateTime"":""2024-02-29T11:00:00"",""dayOfWeek"":""Thursday"",""weekOfYear"":9\}", shifted);

		Assert.Equal("Saturday", await Do("GetDayOfWeek", new() { ["date"] = "2020-08-01" }));
		// Week numbers follow the ISO rule. 3 January 2021 is a Sunday still in week 53 of 2020,
		// and 18 July 2001 falls in week 29 of a year that began on a Monday.
		Assert.Equal("29", await Do("GetWeekOfYear", new() { ["date"] = "2001-07-18" }));
		Assert.Equal("53", await Do("GetWeekOfYear", new() { ["date"] = "2021-01-03" }));
		// A century year is a leap year only when divisible by 400, so 2000 is and 1900 is not.
		// The answers are compared with bool.ToString, which gives True or False.
		foreach (var (year, leap) in new[] { ("2000", true), ("1900", false), ("2024", true), ("2023", false) })
			Assert.Equal(leap.ToString(), await Do("IsLeapYear", new() { ["year"] = year }));
	}

	[Fact]
	public async Task Clock_GivesTheLocalTime_InIsoFormatWithoutFractions()
	{
		// The time must be ISO with seconds and an offset but no fraction, at most five seconds
		// before now, and come with the local zone id and the matching weekday.
		var now = JsonNode.Parse(await Call(With(new Clock(), "Clock"), "Clock", "Now", new()))!;
		var text = (string)now["DateTimeOffset"]!;
		Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d[+-]\d\d:\d\d$", text);
		Assert.InRange(DateTimeOffset.Now - DateTimeOffset.Parse(text), TimeSpan.Zero, TimeSpan.FromSeconds(5));
		Assert.Equal((TimeZoneInfo.Local.Id, DateTimeOffset.Parse(text).DayOfWeek.ToString()), ((string?)now["timeZoneId"], (string?)now["dayOfWeek"]));
	}

	/// <summary>
	/// Asks the model stand-in, an external provider as an agent may have, with the tool offered: the model calls it with
	/// the values the message gives, in the injected room, and its answer carries what the tool gave.
	/// </summary>
	private async Task<string> Ask(object Tool, string Name, string Message)
	{
		// Only an external provider is configured, and the factory receives only the external
		// client; its other two arguments are null.
		var configuration = new InstanceConfiguration
		{
			ExternalModelProviders = [new ExternalModelProvider
			{
				Name = "Local", Url = StandIn.Url + "external", ApiKey = "any-key",
				Models = [new ExternalModel { Name = "chat", MaxTokens = 8192, MaxCompletionTokens = 1024, SupportsFunctionCall = true }],
			}],
		};
		var kernel = new SemanticKernelFactory(null!, null!, new ExternalLanguageModelClient(configuration)).CreateTransient(ModelProvider.External, "Local/chat", "chat");
		kernel.Plugins.AddFromObject(Tool, Name);
		// This is the same room injection as in the file tests, so a tool the model calls resolves
		// its paths in room1.
		kernel.FunctionInvocationFilters.Add(new ContextEnricherFunctionInvocationFilter(new KernelArguments { ["chatroomId"] = "room1" }));
		// As PromptExecutionSettingsFactory sets it for an external model that supports function calls.
		var settings = new OpenAIPromptExecutionSettings { MaxTokens = 1000, ToolCallBehavior = ToolCallBehavior.AutoInvokeKernelFunctions };
		// The settings travel in the KernelArguments, so InvokePromptAsync applies them to this
		// prompt and lets the kernel run the tool calls.
		return (await kernel.InvokePromptAsync(Message, new KernelArguments(settings))).ToString();
	}

	[Fact]
	public async Task ExternalModel_CallsTheCalculatorItIsAskedFor_AndAnswersWithItsResult()
	{
		Assert.Contains("Eval gave 1025", await Ask(new Calculator(), "Calculator", "Please Eval \"Pow(2, 10) + 1\" for me."));
	}
	/// <summary>A program setting as CI gives it, else the Debian program (or the stand-in beside the tests).</summary>
	private static void Program(string Variable, string Path)
	{
		// Fills the variable only when it is unset or empty, so a path that CI already gives takes
		// precedence.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(Variable))) Environment.SetEnvironmentVariable(Variable, Path);
	}

	[Fact]
	public async Task GeoCalculator_FindsPlacesInTheGazetteer_AndMeasuresBetweenCoordinatesAndAddresses()
	{
		Environment.SetEnvironmentVariable("NOMINATIM_URL", StandIn.Url + "nominatim/");
		try
		{
			// GeoCalculator takes an IHttpClientFactory, built here from a bare service
			// collection.
			var kernel = With(new GeoCalculator(new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>()), "Geo");
			async Task<double> Km(string Function, KernelArguments Arguments) => (await kernel.InvokeAsync("Geo", Function, Arguments)).GetValue<double>();

			// Paris to London from coordinates is expected to be between 343 and 344 km. Addresses
			// are first resolved in the gazetteer, and Paris to Berlin must then fall between 877
			// and 879 km.
			Assert.InRange(await Km("DistanceBetweenCoordinates", new() { ["latitude1"] = 48.8566, ["longitude1"] = 2.3522, ["latitude2"] = 51.5074, ["longitude2"] = -0.1278 }), 343, 344);
			Assert.InRange(await Km("DistanceBetweenAddresses", new() { ["address1"] = "Paris, France", ["address2"] = "Berlin" }), 877, 879);
			Assert.Equal(35.6762, (double)JsonNode.Parse(await Call(kernel, "Geo", "AddressToCoordinates", new() { ["address"] = "Tokyo" }))!["Latitude"]!);
			Assert.Equal("Paris", (string?)JsonNode.Parse(await Call(kernel, "Geo", "CoordinatesToAddress", new() { ["latitude"] = 48.85, ["longitude"] = 2.30 }))!["City"]);

			// An address missing from the gazetteer and the coordinates 0, 0 are both expected to
			// throw.
			await Assert.ThrowsAnyAsync<Exception>(() => Call(kernel, "Geo", "AddressToCoordinates", new() { ["address"] = "Paris, Texas" }));
			await Assert.ThrowsAnyAsync<Exception>(() => Call(kernel, "Geo", "CoordinatesToAddress", new() { ["latitude"] = 0.0, ["longitude"] = 0.0 }));
		}
		finally { Environment.SetEnvironmentVariable("NOMINATIM_URL", null); }
	}

	/// <summary>The stand-ins of the Windows programs (stubs/WindowsPrograms), as start.sh has them.</summary>
	private static string WindowsPrograms()
	{
		// Walks up from the test binaries' folder until it finds the solution file. TrimEnd drops
		// a trailing slash so that GetDirectoryName moves up one level instead of returning the
		// same folder.
		var root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "EvtanixDesktopAssistant.slnx"))) root = Path.GetDirectoryName(root.TrimEnd('/'))!;
		return Path.Combine(root, "stubs", "WindowsPrograms");
	}

	[Fact]
	public async Task PowerShell_and_CMD_RunACommand_AndAnswerWithTheErrorOutputOfAFailure()
	{
		// As start.sh: the Windows programs' stand-ins first on PATH, PowerShell 7 (the PowerShell dotnet tool) beside.
		var tools = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dotnet", "tools");
		Environment.SetEnvironmentVariable("PATH", WindowsPrograms() + ":" + tools + ":" + Environment.GetEnvironmentVariable("PATH"));
		var kernel = With(new PowerShell(), "PowerShell");
		kernel.Plugins.AddFromObject(new CMD(), "CMD");
		// PowerShell evaluates 2+3 to 5, and a failing command answers with error output naming
		// the unknown cmdlet. CMD echoes hi and reports a missing program as not found.
		Assert.Equal("5", await Call(kernel, "PowerShell", "Run", new() { ["command"] = "Write-Output (2+3)" }));
		Assert.Contains("NoSuchCmdlet", await Call(kernel, "PowerShell", "Run", new() { ["command"] = "NoSuchCmdlet" }));
		Assert.Equal("hi", await Call(kernel, "CMD", "Run", new() { ["command"] = "echo hi" }));
		Assert.Contains("not found", await Call(kernel, "CMD", "Run", new() { ["command"] = "no-such-program" }));
		// Double quotes reach PowerShell within the one command.
		Assert.Equal("a b", await Call(kernel, "PowerShell", "Run", new() { ["command"] = "Write-Output \"a b\"" }));
		// More error output than a pipe holds, written before the standard output ends.
		Task<string> Large(string Plugin, string Command) => Task.Run(() => Call(kernel, Plugin, "Run", new() { ["command"] = Command })).WaitAsync(TimeSpan.FromSeconds(60));
		Assert.Equal(100000, (await Large("CMD", "head -c 100000 /dev/zero | tr '\\0' e >&2; echo done")).Length);
		Assert.Equal(100000, (await Large("PowerShell", "[Console]::Error.Write('e' * 100000); 'done'")).Length);
	}

	[Fact]
	public async Task GuiAutomator_SendsMessageBoxesToItsOutput_AndRefusesForbiddenCommands()
	{
		Environment.SetEnvironmentVariable("AUTOHOTKEY_PATH", Path.Combine(WindowsPrograms(), "AutoHotkey"));
		try
		{
			var kernel = With(new GuiAutomator(), "Gui");
			// The text of a MsgBox line is expected in the tool's output. FileDelete is refused
			// with ArgumentException whatever its letter case.
			Assert.Equal("Window count: 3", (await Call(kernel, "Gui", "AutoHotKey", new() { ["script"] = "Sleep, 10\nMsgBox Window count: 3" })).Trim());
			foreach (var script in new[] { "FileDelete, C:\\notes.txt", "filedelete, C:\\notes.txt" })
				await Assert.ThrowsAsync<ArgumentException>(() => Call(kernel, "Gui", "AutoHotKey", new() { ["script"] = script }));
		}
		finally { Environment.SetEnvironmentVariable("AUTOHOTKEY_PATH", null); }
	}

	[Fact]
	public async Task YouTube_GivesATimedTranscriptInTheVideosLanguage_AndRefusesMissingOnesAndOtherAddresses()
	{
		Environment.SetEnvironmentVariable("YOUTUBE_URL", StandIn.Url + "youtube");
		try
		{
			var kernel = With(new YouTube(), "YouTube");
			// The full transcript gives the title and language, then each line with its m:ss start
			// time. A bare id with fr and no timestamps gives French text with no time prefix. A
			// language the video lacks, an unknown id and a non-YouTube address are each expected
			// to throw.
			Assert.Equal("Title: Baking bread at home\nLanguage: en (auto-generated)\n\n[0:00] Today we bake a simple loaf.\n[0:02] Mix flour, water, salt & yeast.\n"
				+ "[0:04] Let it rise for two hours, then bake at 230 degrees.", await Call(kernel, "YouTube", "GetTranscript", new() { ["videoUrlOrId"] = "https://youtu.be/dQw4w9WgXcQ" }));
			Assert.StartsWith("Title: Le vélo en ville\nLanguage: fr (auto-generated)\n\nBonjour", await Call(kernel, "YouTube", "GetTranscript", new() { ["videoUrlOrId"] = "9bZkp7q19f0", ["language"] = "fr", ["withTimestamps"] = false }));

			await Assert.ThrowsAnyAsync<Exception>(() => Call(kernel, "YouTube", "GetTranscript", new() { ["videoUrlOrId"] = "dQw4w9WgXcQ", ["language"] = "de" }));
			await Assert.ThrowsAnyAsync<Exception>(() => Call(kernel, "YouTube", "GetTranscript", new() { ["videoUrlOrId"] = "aaaaaaaaaaa" }));
			await Assert.ThrowsAnyAsync<Exception>(() => Call(kernel, "YouTube", "GetTranscript", new() { ["videoUrlOrId"] = "https://example.com/watch" }));
		}
		finally { Environment.SetEnvironmentVariable("YOUTUBE_URL", null); }
	}

	[Fact]
	public Task FileArchiver_ArchivesAndExtractsInsideTheRoom_AndReportsFailures() => InAppData(async sandbox =>
	{
		Program("SEVENZIP_PATH", "/usr/bin/7za");
		var kernel = With(new FileArchiver(), "Archiver");
		// Direct calls pass the room id themselves, since this kernel has no filter to inject it.
		Task<string> SevenZip(string Arguments) => Call(kernel, "Archiver", "SevenZip", new() { ["Arguments"] = Arguments, ["chatroomId"] = "room1" });
		Directory.CreateDirectory(sandbox + "docs/sub");
		File.WriteAllText(sandbox + "docs/a.txt", "alpha");
		File.WriteAllText(sandbox + "docs/sub/b.txt", "beta");

		// Asked of the model, which gives the optional arguments.
		Task<string> AskSevenZip(string Arguments) => Ask(new FileArchiver(), "Archiver", $"Please run SevenZip with Arguments=«{Arguments}».");
		// Archiving, listing and extracting go through the model. The listing must name the nested
		// file, and extracting into ./out keeps the docs folder layout.
		Assert.Contains("Everything is Ok", await AskSevenZip("a \"./all.7z\" \"./docs\""));
		Assert.Contains("docs/sub/b.txt", await AskSevenZip("l \"./all.7z\""));
		await AskSevenZip("x \"./all.7z\" -o\"./out\"");
		Assert.Equal(("alpha", "beta"), (File.ReadAllText(sandbox + "out/docs/a.txt"), File.ReadAllText(sandbox + "out/docs/sub/b.txt")));

		// An absolute path among the arguments is refused with UnauthorizedAccessException. A
		// failing 7-Zip run, here on a missing archive, surfaces as an exception whose message
		// contains "Failed to run 7-Zip".
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() => SevenZip("a \"./all.7z\" /etc/passwd"));
		Assert.Contains("Failed to run 7-Zip", (await Assert.ThrowsAnyAsync<Exception>(() => SevenZip("x \"./none.7z\""))).Message);
	});

	[Fact]
	public Task CsvRead_DescribesAndQueriesRoomFiles_AndRefusesBadlyQuotedPaths() => InAppData(async sandbox =>
	{
		// DuckDB is looked for beside the test binaries unless CI names it.
		Program("DUCKDB_PATH", Path.Combine(AppContext.BaseDirectory, "duckdb"));
		var kernel = With(new CsvRead(), "Csv");
		// Every call gets room1 added to its arguments, since this kernel has no injecting filter.
		Task<string> Do(string Function, KernelArguments Arguments) { Arguments["chatroomId"] = "room1"; return Call(kernel, "Csv", Function, Arguments); }
		// The score column holds 3.5, 4 and an empty field and must be read as DOUBLE; id is read
		// as BIGINT and name as VARCHAR.
		File.WriteAllText(sandbox + "people.csv", "id,name,score\n1,Ann,3.5\n2,Bob,4\n3,Cy,\n");
		Directory.CreateDirectory(sandbox + "data");
		File.WriteAllText(sandbox + "data/cities.csv", "id,city\n1,Lyon\n2,Rome\n");

		// The schema comes back as a JSON object mapping each column name to its DuckDB type.
		Assert.Equal("""{"id":"BIGINT","name":"VARCHAR","score":"DOUBLE"}""", await Do("GetShema", new() { ["csvFilePath"] = "./people.csv" }));
		// Files are named as single-quoted ./ paths and joined on id. Only Bob's score, 4, is
		// above 3.6, and id 2 is Rome, so exactly one row is returned.
		var rows = JsonNode.Parse(await Do("Fetch", new() { ["sqlQuery"] = "SELECT p.name, c.city FROM './people.csv' p JOIN './data/cities.csv' c ON p.id = c.id WHERE p.score > 3.6;" }))!;
		Assert.Equal("""[{"name":"Bob","city":"Rome"}]""", rows.ToJsonString());

		// A double-quoted path and a query that names no file are argument errors. A single-quoted
		// path outside the room is refused with UnauthorizedAccessException.
		await Assert.ThrowsAsync<ArgumentException>(() => Do("Fetch", new() { ["sqlQuery"] = "SELECT * FROM \"./people.csv\"" }));
		await Assert.ThrowsAsync<ArgumentException>(() => Do("Fetch", new() { ["sqlQuery"] = "SELECT 1" }));
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Do("Fetch", new() { ["sqlQuery"] = "SELECT * FROM '../people.csv'" }));
		// A file outside the room named beside a room's file, here through another reading function, is refused by the engine.
		await Assert.ThrowsAnyAsync<Exception>(() => Do("Fetch", new() { ["sqlQuery"] = "SELECT p.name, t.content FROM './people.csv' p, read_text('/etc/hostname') t" }));
	});

	[Fact]
	public Task ImageEditor_CreatesResizesAndIdentifiesImages_WithAllowedToolsOnly() => InAppData(async sandbox =>
	{
		Program("IMAGEMAGICK_PATH", "/usr/bin/convert");
		var kernel = With(new ImageEditor(), "Image");
		// Direct calls name the program in Tool and pass room1 themselves.
		Task<string> Magick(string Tool, string Arguments) => Call(kernel, "Image", "ImageMagick", new() { ["Tool"] = Tool, ["Arguments"] = Arguments, ["chatroomId"] = "room1" });

		// Asked of the model, which gives the optional arguments.
		Task<string> AskMagick(string Tool, string Arguments) => Ask(new ImageEditor(), "Image", $"Please run ImageMagick with Tool=\"{Tool}\" Arguments=«{Arguments}».");
		// A 40x20 red canvas is resized by 50% into a 20x10 JPEG. identify's format string then
		// prints width x height and format, hence "20x10 JPEG".
		await AskMagick("convert", "-size 40x20 xc:red \"./red.png\"");
		await AskMagick("convert", "\"./red.png\" -resize 50% \"./small.jpg\"");
		Assert.Contains("ImageMagick gave 20x10 JPEG", await AskMagick("identify", "-format \"%wx%h %m\" \"./small.jpg\""));

		// rm is not an allowed tool and is refused with ArgumentException, and red.png still
		// existing shows that nothing was removed. Identifying a missing file must throw.
		await Assert.ThrowsAsync<ArgumentException>(() => Magick("rm", "\"./red.png\""));
		await Assert.ThrowsAnyAsync<Exception>(() => Magick("identify", "\"./none.png\""));
		Assert.True(File.Exists(sandbox + "red.png"));
	});

	[Fact]
	public Task AudioVideoEditor_MakesAndProbesAudioAndVideo_WithFfmpegAndFfprobeOnly() => InAppData(async sandbox =>
	{
		Program("FFMPEG_PATH", "/usr/bin/ffmpeg");
		var kernel = With(new AudioVideoEditor(), "Media");
		// Direct calls choose ffmpeg or ffprobe through Tool and pass room1 themselves.
		Task<string> FFmpeg(string Tool, string Arguments) => Call(kernel, "Media", "FFmpeg", new() { ["Tool"] = Tool, ["Arguments"] = Arguments, ["chatroomId"] = "room1" });

		// Asked of the model, which gives the optional arguments.
		Task<string> AskFFmpeg(string Tool, string Arguments) => Ask(new AudioVideoEditor(), "Media", $"Please run FFmpeg with Tool=\"{Tool}\" Arguments=«{Arguments}».");
		// A 2-second 440 Hz sine is written as mono WAV, and a 1-second 64x48 test pattern at 5
		// frames per second as MP4. ffprobe then reports 2.000000 seconds for the tone, and for
		// the clip a video stream of 64 by 48 with 1 × 5 = 5 frames.
		await AskFFmpeg("ffmpeg", "-y -f lavfi -i sine=frequency=440:duration=2 -ac 1 \"./tone.wav\"");
		await AskFFmpeg("ffmpeg", "-y -f lavfi -i testsrc=size=64x48:rate=5:duration=1 -pix_fmt yuv420p \"./clip.mp4\"");
		Assert.Contains("FFmpeg gave 2.000000", await AskFFmpeg("ffprobe", "-v error -show_entries format=duration -of csv=p=0 \"./tone.wav\""));
		Assert.Equal("video,64,48,5", (await FFmpeg("ffprobe", "-v error -show_entries stream=codec_type,width,height,nb_frames -of csv=p=0 \"./clip.mp4\"")).Trim());

		// ffplay is not among the allowed tools, and probing a missing file fails with a message
		// containing "Failed to run FFmpeg".
		await Assert.ThrowsAsync<ArgumentException>(() => FFmpeg("ffplay", "\"./tone.wav\""));
		Assert.Contains("Failed to run FFmpeg", (await Assert.ThrowsAnyAsync<Exception>(() => FFmpeg("ffprobe", "\"./none.wav\""))).Message);
	});
}
