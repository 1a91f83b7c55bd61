// The knowledge base jobs of a subscribed user, through the services as App joins them, against the
// model stand-in: documents indexed and summarised, a near question finding its document, the
// descriptions of the file tree, orphan memory files removed, and a background workload cancelled.
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Evtanix.DesktopAssistant.Client;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.Services;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using UglyToad.PdfPig.Writer;

namespace Evtanix.DesktopAssistant.Gui.Tests;

[Collection("App")]
public class KnowledgeTests(AppFixture app)
{
    [Fact]
    public async Task Documents_of_each_kind_are_indexed_and_summarised_an_ignored_one_is_skipped_and_a_near_question_finds_its_document()
    {
        var (signedIn, _, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        // Into the sandbox of the room shown, whose file tree the agents see with the descriptions.
        var folder = AppUtils.GetSandboxedFileSystemPath(await app.OnUi(() => room.ChatRoom.Id.ToString())) + "kb/";
        Directory.CreateDirectory(folder);
        File.WriteAllText(folder + "garden.txt", "Tomatoes need six hours of sun and deep watering twice a week.");
        File.WriteAllText(folder + "boats.md", "# Sailing\n\nA sloop has one mast; a ketch has two masts, the aft one shorter.");
        var pdf = new PdfDocumentBuilder();
        var font = pdf.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
        pdf.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText("The violin has four strings tuned in fifths.", 12, new UglyToad.PdfPig.Core.PdfPoint(40, 700), font);
        File.WriteAllBytes(folder + "music.pdf", pdf.Build());
        using (var docx = WordprocessingDocument.Create(folder + "coffee.docx", DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            docx.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Espresso is brewed by forcing hot water through finely ground coffee.")))));
        File.WriteAllText(folder + "secret.txt", "Passwords kept out of the knowledge base.");
        File.WriteAllText(folder + ".gitignore", "secret.txt\n");

        var repository = app.Services.GetRequiredService<DocumentRepository>();
        await app.OnUi(() => repository.UpdateAsync());
        // A pass already running (the one of the sign-in) takes the new files up in one more pass.
        var descriptor = app.Services.GetRequiredService<IFileDescriptor>();
        string[] names = ["garden.txt", "boats.md", "music.pdf", "coffee.docx"];
        await app.Until(() => names.All(name => !string.IsNullOrEmpty(descriptor.GetDescription(folder + name))), TimeSpan.FromSeconds(60), "the four documents indexed and summarised");
        Assert.Null(await app.OnUi(() => descriptor.GetDescription(folder + "secret.txt")));

        var model = app.Services.GetRequiredService<LanguageModelFactory>().Create("GPT-4o mini");
        // The room's folder given as the room gives it (its full path); the memory store takes the new
        // index files up as its folder watcher sees them.
        List<DocumentRepository.MemorySnippet> snippets = [];
        for (var waited = 0; snippets.Count == 0 && waited < 100; waited++, await Task.Delay(200))
            snippets = await app.OnUi(() => repository.GetMemorySnippetsAsync("How many strings has a violin?", repository.GetAllCollections(folder), model));
        Assert.Contains("violin", snippets.First().Text);
    }

    [Fact]
    public async Task CleanupMemoryCollections_deletes_the_memory_files_of_no_document()
    {
        var (signedIn, _, _) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        var repository = app.Services.GetRequiredService<DocumentRepository>();
        // A file in a room's folder (a hidden repository), then edited to the same size later on: it is hashed anew.
        var listed = AppUtils.GetSandboxedFileSystemPath(ObjectId.GenerateNewId().ToString()) + "list.txt";
        File.WriteAllText(listed, "apples");
        string Hash() => repository.GetAllFiles(listed, IncludeHidden: true).FirstOrDefault()?.Hash;
        await app.OnUi(() => repository.UpdateAsync());
        var first = await app.Until(Hash, TimeSpan.FromSeconds(60), "the room's file mapped");
        File.WriteAllText(listed, "grapes");
        File.SetLastWriteTime(listed, DateTime.Now.AddSeconds(10));
        await app.OnUi(() => repository.UpdateAsync());
        var edited = await app.Until(Hash, TimeSpan.FromSeconds(60), "the edited file hashed anew", hash => hash != first);
        var index = AppUtils.GetMemoryStorePath(true) + edited + ".bsm1";
        if (!File.Exists(index)) File.WriteAllText(index, "");

        var orphan = AppUtils.GetMemoryStorePath(true) + new string('0', 64) + ".bsm1";
        File.WriteAllText(orphan, "");
        var kept = repository.GetAllCollections().Select(hash => AppUtils.GetMemoryStorePath() + hash + ".bsm1").Where(File.Exists).Append(index).ToList();
        Assert.True(await app.OnUi(() => repository.CleanupMemoryCollections()) >= 1);
        Assert.False(File.Exists(orphan));
        Assert.All(kept, file => Assert.True(File.Exists(file)));
    }

    [Fact]
    public async Task A_cancelled_update_download_stops_and_leaves_the_work_panel()
    {
        Assert.Null(app.StandInError);
        var work = app.Services.GetRequiredService<WorkExecutorViewModel>();
        var download = await app.OnUi(() =>
        {
            app.Services.GetRequiredService<ApplicationUpdater>().DownloadUpdate();
            var workload = work.QueuedWorkloads.Single(w => w.Title == "Software update:");
            work.CancelCommand.Execute(workload).Subscribe();
            return workload;
        });
        await app.Until(() => !work.QueuedWorkloads.Contains(download), what: "the workload to leave the panel");
        Assert.True(download.Task.IsCanceled);
    }
}
