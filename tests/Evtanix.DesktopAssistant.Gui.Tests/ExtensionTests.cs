// Context, events, hooks, custom tools and plugins of a subscribed user, as the program starts them
// (its tool providers, context providers and event sources), through a room and an agent answering
// with the model stand-in.
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Evtanix.DesktopAssistant.Client;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Core.Data;
using Microsoft.Extensions.DependencyInjection;

namespace Evtanix.DesktopAssistant.Gui.Tests;

/// <summary>
/// The "App" collection shares one AppFixture with the other classes in it, and xUnit runs the
/// tests of one collection one after another, so these tests never touch the shared app at the same
/// time.
/// </summary>
[Collection("App")]
public class ExtensionTests(AppFixture app)
{
    [Fact]
    public async Task An_agent_gets_its_context_calls_its_custom_tool_and_plugin_and_is_not_offered_a_tool_it_may_not_use()
    {
        // Six hex characters of a new GUID go into every file, tool and plugin name, so the names
        // of this run do not clash with files already in the shared folders.
        var id = Guid.NewGuid().ToString("N")[..6];
        // The agent subscribes to this context by the name Garden plus the id, and its sentence is
        // later looked for in the answer's diagnostic data.
        File.WriteAllText(AppUtils.GetContextPath(true) + $"Garden{id}.txt", "Tomatoes need six hours of sun.");
        var tool = Directory.CreateDirectory(AppUtils.GetCustomToolsPath(useBackwardsPathCompatibility: true) + "Echoer" + id).FullName;
        // The raw string is not interpolated, so {{word}} reaches the manifest as written; the
        // test then checks only for the echoed- prefix, not the substituted word.
        File.WriteAllText(Path.Combine(tool, "manifest.json"), """
            { "description": "Echoes words", "functions": [ { "name": "EchoWord", "description": "Echoes a word",
              "parameters": [ { "name": "word", "description": "The word to echo" } ], "command": "echo echoed-{{word}}" } ] }
            """);
        // An OpenAI plugin whose OpenAPI document describes the stand-in server's version route.
        var spec = Path.Combine(Directory.CreateTempSubdirectory("evtanix-plugin-").FullName, "openapi.json");
        File.WriteAllText(spec, """
            { "openapi": "3.0.1", "info": { "title": "Updates", "version": "1" }, "servers": [ { "url": "https://127.0.0.1:7443" } ],
              "paths": { "/update/version/{app}": { "get": { "operationId": "GetLatestVersion", "summary": "The latest version of an app",
                "parameters": [ { "name": "app", "in": "path", "required": true, "schema": { "type": "string" } } ],
                "responses": { "200": { "description": "The version" } } } } } }
            """);
        // With $$ only doubled braces interpolate and single braces stay literal JSON; new Uri on
        // the absolute spec path gives a file: URI for the plugin's api url.
        File.WriteAllText(AppUtils.GetOpenAiPluginsPath(true) + $"Updates{id}.json",
            $$"""{ "schema_version": "v1", "name_for_model": "updates", "description_for_model": "Versions", "api": { "type": "openapi", "url": "{{new Uri(spec)}}" } }""");
        var tools = app.Services.GetRequiredService<ToolRegistry>();
        // The tool and the plugin are registered some time after their files are written, so the
        // test polls until both names are known before the agent is built.
        await app.Until(() => tools.IsRegistered("Echoer" + id) && tools.IsRegistered("Updates" + id), what: "the custom tool and the plugin registered");

        // The await using below keeps the sign-in for the whole test and disposes it when the test
        // ends.
        var (signedIn, chat, wrapper) = await app.SubscribedChatAsync();
        var room = wrapper.ChatRoom;
        await using var _ = signedIn;
        // The agent and the room are changed in one data write, run on the UI thread through OnUi.
        await app.OnUi(() => chat.Data.Write(realm =>
        {
            var agent = realm.Add(new Agent { Name = "Toolsmith", Role = "Helper", Persona = "You help." });
            agent.ContextSubscriptions.Add("Garden" + id);
            agent.AllowedTools.Add("Echoer" + id);
            // The plugin is in the room's list but not in the agent's, so a 7.7.6 answer shows
            // that room tools are offered to the agent.
            room.Configuration.AllowedTools.Add("Updates" + id); // the room's tools reach its agents too
            room.Agents.Add(agent);
        }));
        // Set before the question so that the plugin's version call returns the value the second
        // answer is checked for.
        StandInServer.Updates.Latest = "7.7.6";

        var echo = await Ask(chat, room, "Toolsmith, please run EchoWord with the word banana.");
        Assert.Contains("echoed-", echo.Text);
        // The context sentence is looked for in the diagnostic data, not in the answer text.
        Assert.Contains("Tomatoes need six hours of sun", echo.DiagnosticData);
        Assert.Contains("7.7.6", (await Ask(chat, room, "Toolsmith, please call GetLatestVersion for the app planner.")).Text);
        var clock = await Ask(chat, room, "Toolsmith, please use the Clock tool now.");
        // Clock is in neither the agent's nor the room's list of allowed tools.
        Assert.DoesNotContain(" gave ", clock.Text);
    }

    [Fact]
    public async Task A_dropped_event_file_and_a_timer_event_become_messages_of_the_subscribed_room_and_the_file_runs_its_hook()
    {
        var (signedIn, chat, wrapper) = await app.SubscribedChatAsync();
        var room = wrapper.ChatRoom;
        await using var _ = signedIn;
        // The subject names the event, the hook's folder and the output file at once.
        var subject = "Custom.Oven" + Guid.NewGuid().ToString("N")[..6];
        var output = Path.Combine(Path.GetTempPath(), subject + ".out");
        var hook = Directory.CreateDirectory(HookManager.EventHooksPath + subject).FullName + "/hook.sh";
        // The hook joins SENDER, MESSAGE, DATA and its first argument with | into the output file.
        File.WriteAllText(hook, $"#!/bin/sh\nprintf '%s|%s|%s|%s' \"$SENDER\" \"$MESSAGE\" \"$DATA\" \"$1\" > '{output}'\n");
        // Without the execute bit the hook could not be run.
        File.SetUnixFileMode(hook, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        await app.OnUi(() => chat.Data.Write(realm => { room.Configuration.EventSubscriptions.Add(subject); room.Configuration.EventSubscriptions.Add("Timer.EveryMinute"); }));

        // An event file removed before it could be read is passed over, and the next one is read.
        System.Diagnostics.Process.Start("sh", ["-c", "echo '{}' > \"$0\"; rm \"$0\"", AppUtils.GetEventsPath(true) + subject + "-gone.json"])!.WaitForExit();
        // Copied into the folder as cp does, by a writer that locks nothing and writes a moment after creating it.
        var written = Path.Combine(Path.GetTempPath(), subject + ".json");
        File.WriteAllText(written, $$"""{ "subject": "{{subject}}", "displayName": "Oven", "message": "The oven is hot", "data": { "celsius": 220 } }""");
        // The redirection creates the empty target at once and the text arrives half a second
        // later; the process is not waited for, so the message is found by polling.
        System.Diagnostics.Process.Start("sh", ["-c", "{ sleep 0.5; cat \"$0\"; } > \"$1\"", written, AppUtils.GetEventsPath(true) + subject + ".json"]);
        await app.Until(() => room.Messages.ToList().FirstOrDefault(m => m.Text.Contains("The oven is hot")), what: "the event as a room message");
        var ran = await app.Until(() => File.Exists(output) ? File.ReadAllText(output) : null, what: "the hook's output");
        // Example: data {"celsius": 220} matches whatever whitespace the JSON is written with, and
        // the first argument repeats the message.
        Assert.Matches(@"^CustomEventSource\|The oven is hot\|\{\s*""celsius"": 220\s*\}\|The oven is hot$", ran);
        // A file deleted in the room's folder is told as a deletion.
        var deleted = AppUtils.GetSandboxedFileSystemPath(await app.OnUi(() => room.Id.ToString())) + subject + ".txt";
        File.WriteAllText(deleted, "x");
        // The pause keeps the file's creation and its deletion apart in time.
        await Task.Delay(2000);
        File.Delete(deleted);
        await app.Until(() => chat.Data.Events.ToList().FirstOrDefault(e => e.Subject == "FileSystem.Deleted" && e.Message.Contains(subject + ".txt")), what: "the deletion told");
        // The timer source's event of the next whole minute comes the same way.
        var timerEvents = await app.OnUi(() => chat.Data.Events.Count(e => e.Subject == "Timer.EveryMinute"));
        // Counting first and then waiting up to 75 seconds covers a next whole minute that may be
        // almost 60 seconds away.
        await app.Until(() => chat.Data.Events.Count(e => e.Subject == "Timer.EveryMinute") > timerEvents, TimeSpan.FromSeconds(75), "the next minute's timer event");
        await app.Until(() => room.Messages.ToList().Count(m => m.AuthorName == "Timer") > 0, what: "the timer event as a room message");
    }

    /// <summary>Sends text to the room the chat page shows and waits for the agent's answer to it.</summary>
    private async Task<Message> Ask(ChatViewModel chat, ChatRoom room, string text)
    {
        // Example: with 4 messages before sending, Skip(4) makes the search start at the fifth, so
        // an earlier agent answer is never taken for this one.
        var before = await app.OnUi(() => room.Messages.Count());
        // ToTask turns the command's observable into a task, so OnUi waits until the send has
        // finished.
        await app.OnUi(() => { chat.ChatRoomViewModel.ChatRoomWrapper.Input = text; return chat.ChatRoomViewModel.SendCommand.Execute(false).ToTask(); });
        return await app.Until(() => room.Messages.ToList().Skip(before).FirstOrDefault(m => m.AuthorRole == Role.Agent), TimeSpan.FromSeconds(60), "the agent's answer to: " + text);
    }
}
