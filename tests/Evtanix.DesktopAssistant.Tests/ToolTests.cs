using System.Text.Json.Nodes;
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
	private static Kernel With(object Tool, string Name)
	{
		var kernel = new Kernel();
		kernel.Plugins.AddFromObject(Tool, Name);
		return kernel;
	}

	private static async Task<string> Call(Kernel Kernel, string Plugin, string Function, KernelArguments Arguments)
		=> (await Kernel.InvokeAsync(Plugin, Function, Arguments)).ToString();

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
		Assert.Equal(sandbox + "a/b.txt", Helper.GetSandboxedPath("./a/b.txt", "room1"));
		foreach (var path in new[] { "../x", "..\\x", "a/../b", "C:/x" })
			Assert.Throws<UnauthorizedAccessException>(() => Helper.GetSandboxedPath(path, "room1"));

		Assert.Equal($"-i {sandbox}in.mp3 \"{sandbox}out.wav\"", Helper.SanitizeCommandLine("-i ./in.mp3 \"./out.wav\"", "room1"));
		foreach (var line in new[] { "-i ../x", "-i /etc/passwd", "-i \"C:\\a b\\c\"" })
			Assert.Throws<UnauthorizedAccessException>(() => Helper.SanitizeCommandLine(line, "room1"));
		return Task.CompletedTask;
	});

	[Fact]
	public Task Sandbox_RefusesAbsolutePathsAndEveryParentStep() => InAppData(_ =>
	{
		foreach (var path in new[] { "/etc/passwd", "..", "./.." })
			Assert.ThrowsAny<Exception>(() => Helper.GetSandboxedPath(path, "room1"));
		foreach (var line in new[] { "a ./all.7z ..", "-i ..\\..\\x" })
			Assert.ThrowsAny<Exception>(() => Helper.SanitizeCommandLine(line, "room1"));
		return Task.CompletedTask;
	});

	[Fact]
	public Task FileSystem_WritesReadsListsMovesCopiesAndDeletes_InTheInjectedRoom() => InAppData(async sandbox =>
	{
		var kernel = new Kernel();
		kernel.Plugins.AddFromObject(new FileSystemWrite(), "Write");
		kernel.Plugins.AddFromObject(new FileSystemRead(null!), "Read");
		kernel.FunctionInvocationFilters.Add(new ContextEnricherFunctionInvocationFilter(new KernelArguments { ["chatroomId"] = "room1" }));
		Task<string> Do(string Plugin, string Function, KernelArguments Arguments) => Call(kernel, Plugin, Function, Arguments);

		// The model's own chatroomId is overwritten by the injected one.
		await Do("Write", "WriteFile", new() { ["path"] = "./notes/a.txt", ["content"] = "hello", ["chatroomId"] = "other" });
		Assert.Equal("hello", File.ReadAllText(sandbox + "notes/a.txt"));
		Assert.Equal("hello", await Do("Read", "ReadFile", new() { ["path"] = "./notes/a.txt" }));

		await Do("Write", "MoveOrCopy", new() { ["sourcePaths"] = "./notes/a.txt", ["destinationPaths"] = "./b.txt", ["Copy"] = true });
		await Do("Write", "MoveOrCopy", new() { ["sourcePaths"] = "./notes", ["destinationPaths"] = "./old/notes" });
		var tree = JsonNode.Parse(await Do("Read", "GetDirectoryTree", new() { ["path"] = "./" }))!;
		Assert.Equal("b.txt", (string?)tree["Files"]![0]!["Name"]);
		Assert.Equal("a.txt", (string?)tree["Folders"]![0]!["Folders"]![0]!["Files"]![0]!["Name"]);
		Assert.False(Directory.Exists(sandbox + "notes"));

		await Assert.ThrowsAsync<IOException>(() => Do("Write", "MoveOrCopy", new() { ["sourcePaths"] = "./b.txt", ["destinationPaths"] = "./old/notes/a.txt" }));
		await Assert.ThrowsAsync<ArgumentException>(() => Do("Write", "MoveOrCopy", new() { ["sourcePaths"] = "./b.txt; ./old", ["destinationPaths"] = "./c.txt" }));
		await Assert.ThrowsAsync<DirectoryNotFoundException>(() => Do("Read", "GetDirectoryTree", new() { ["path"] = "./none" }));
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Do("Write", "WriteFile", new() { ["path"] = "../x.txt", ["content"] = "out" }));
		File.SetAttributes(sandbox + "b.txt", FileAttributes.ReadOnly);
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Do("Write", "WriteFile", new() { ["path"] = "./b.txt", ["content"] = "over" }));
		File.SetAttributes(sandbox + "b.txt", FileAttributes.Normal);

		await Do("Write", "Delete", new() { ["paths"] = "./b.txt; ./old" });
		Assert.Empty(Directory.EnumerateFileSystemEntries(sandbox));
		await Assert.ThrowsAsync<FileNotFoundException>(() => Do("Write", "Delete", new() { ["paths"] = "./b.txt" }));
	});

	[Fact]
	public async Task Calculator_EvaluatesEachSemicolonSeparatedExpression()
	{
		var kernel = With(new Calculator(), "Calculator");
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

		var duration = JsonNode.Parse(await Do("GetDuration", new() { ["startDateTime"] = "2024-01-01", ["endDateTime"] = "2024-03-01T12:00:00" }))!;
		Assert.Equal(("60.12:00:00", 60.5, 1452.0), ((string?)duration["DaysHoursMinutesSeconds"], (double)duration["TotalDays"]!, (double)duration["TotalHours"]!));
		Assert.Equal(-60.0, (double)JsonNode.Parse(await Do("GetDuration", new() { ["startDateTime"] = "2024-03-01", ["endDateTime"] = "2024-01-01" }))!["TotalDays"]!);

		// Months first (31 January + 1 month = 29 February), then days, then hours.
		var shifted = JsonNode.Parse(await Do("AddOrSubtract", new() { ["dateTime"] = "2024-01-31T10:00:00", ["months"] = 1, ["days"] = -1, ["hours"] = 25 }))!;
		Assert.Equal(("2024-02-29T11:00:00", "Thursday", 9), ((string?)shifted["DateTime"], (string?)shifted["dayOfWeek"], (int)shifted["weekOfYear"]!));

		Assert.Equal("Saturday", await Do("GetDayOfWeek", new() { ["date"] = "2020-08-01" }));
		Assert.Equal("29", await Do("GetWeekOfYear", new() { ["date"] = "2001-07-18" }));
		Assert.Equal("53", await Do("GetWeekOfYear", new() { ["date"] = "2021-01-03" }));
		foreach (var (year, leap) in new[] { ("2000", true), ("1900", false), ("2024", true), ("2023", false) })
			Assert.Equal(leap.ToString(), await Do("IsLeapYear", new() { ["year"] = year }));
	}

	[Fact]
	public async Task Clock_GivesTheLocalTime_InIsoFormatWithoutFractions()
	{
		var now = JsonNode.Parse(await Call(With(new Clock(), "Clock"), "Clock", "Now", new()))!;
		var text = (string)now["DateTimeOffset"]!;
		Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d[+-]\d\d:\d\d$", text);
		Assert.InRange(DateTimeOffset.Now - DateTimeOffset.Parse(text), TimeSpan.Zero, TimeSpan.FromSeconds(5));
		Assert.Equal((TimeZoneInfo.Local.Id, DateTimeOffset.Parse(text).DayOfWeek.ToString()), ((string?)now["timeZoneId"], (string?)now["dayOfWeek"]));
	}

	[Fact]
	public async Task ExternalModel_CallsTheCalculatorItIsAskedFor_AndAnswersWithItsResult()
	{
		var configuration = new InstanceConfiguration
		{
			ExternalModelProviders = [new ExternalModelProvider
			{
				Name = "Local", Url = StandIn.Url + "external", ApiKey = "any-key",
				Models = [new ExternalModel { Name = "chat", MaxTokens = 8192, MaxCompletionTokens = 1024, SupportsFunctionCall = true }],
			}],
		};
		var kernel = new SemanticKernelFactory(null!, null!, new ExternalLanguageModelClient(configuration)).CreateTransient(ModelProvider.External, "Local/chat", "chat");
		kernel.Plugins.AddFromObject(new Calculator(), "Calculator");
		// As PromptExecutionSettingsFactory sets it for an external model that supports function calls.
		var settings = new OpenAIPromptExecutionSettings { MaxTokens = 200, ToolCallBehavior = ToolCallBehavior.AutoInvokeKernelFunctions };
		var answer = await kernel.InvokePromptAsync("Please Eval \"Pow(2, 10) + 1\" for me.", new KernelArguments(settings));
		Assert.Contains("Eval gave 1025", answer.ToString());
	}
}
