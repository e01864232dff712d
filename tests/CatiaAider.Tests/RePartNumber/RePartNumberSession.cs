/*
 * Builds an in-memory CATIA session from the CatiaStandIn types, holding a small assembly saved
 * under a fresh temporary folder, together with an in-memory config store and a list that records
 * dialogs. NewViewModel wires a RePartNumberViewModel to all three, so every view model a test
 * makes shares the same session, settings and dialog record. Dispose deletes the folder
 * recursively, which also removes any files a test saved beneath it. OnUiThread installs a
 * synchronization context whose Post runs the callback immediately on the calling thread, and it
 * restores the previous context in its finally block even if the action throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CatiaAider.Modules.RePartNumberModule.ViewModels;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using Prism.Services.Dialogs;
using Xunit;

namespace CatiaAider.Tests.RePartNumber;

/// <summary>Tests that hand the program's one CATIA connection a session run alone.</summary>
[CollectionDefinition("CATIA session", DisableParallelization = true)]
public class CatiaSessionCollection;

/// <summary>
/// A stand-in session with the assembly the tests renumber, saved in a folder of its own:
/// Asm { A (part), B (product) { C (part) }, A again }.
/// </summary>
public sealed class RePartNumberSession : IDisposable
{
    /// <summary>
    /// The "N" format gives 32 hex digits with no dashes, so each session gets its own folder and
    /// parallel runs never share files.
    /// </summary>
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "repart-" + Guid.NewGuid().ToString("N"));
    public readonly StandInApplication App = new();
    public readonly StandInProductDocument Asm;
    public readonly StandInProductDocument B;
    private readonly MemoryConfig _config = new();
    public readonly List<(string Name, object Parameters)> Dialogs = new();

    public RePartNumberSession()
    {
        Directory.CreateDirectory(Folder);
        Asm = (StandInProductDocument)App.Documents.Add("Product");
        Asm.Product.PartNumber = Asm.Product.Name = "Asm";
        // The root is saved into Folder before any component is added, so its full name is
        // Folder/Asm.CATProduct, the path tests expect as the root node's ReferenceProduct.
        Asm.SaveAs(Path.Combine(Folder, "Asm.CATProduct"));
        var a = Asm.Product.Products.AddNewComponent("Part", "A");
        var b = Asm.Product.Products.AddNewComponent("Product", "B");
        // B's own document is fetched by file name so tests can reach C through B.Product.
        B = (StandInProductDocument)App.Documents.Item("B.CATProduct");
        b.Products.AddNewComponent("Part", "C");
        // Adds a second instance of A's existing document rather than a new part, so the tree
        // holds one reference under two instances.
        Asm.Product.Products.AddExternalComponent(App.Documents.Item("A.CATPart"));
    }

    /// <summary>
    /// This is the store's live dictionary, so tests can poll its Count to see when settings have
    /// been written.
    /// </summary>
    public Dictionary<string, string> Settings => _config.Values;

    public RePartNumberViewModel NewViewModel() =>
        new(new Catia { App = App }, _config, new FakeDialogs(Dialogs));

    public void Dispose() => Directory.Delete(Folder, true);

    private sealed class FakeDialogs(List<(string, object)> shown) : IDialogService
    {
        /// <summary>
        /// Records the name and parameters and returns null without calling the callback, so
        /// nothing waits on a user's answer.
        /// </summary>
        public IDialogResult ShowDialog(string name, object parameters, Action<IDialogResult> callback)
        {
            shown.Add((name, parameters));
            return null;
        }
    }

    /// <summary>Runs continuations scheduled on the "UI" context at once, on the posting thread.</summary>
    public static void OnUiThread(Action action)
    {
        var previous = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(new InlineContext());
        try
        {
            action();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    private sealed class InlineContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => d(state);
    }
}
