namespace CatiaInterop.Shared.Base;

using System;
using System.Threading;
using INFITF;
using MECMOD;
using ProductStructureTypeLib;

/// <summary>
/// The active document of the connected CATIA and the part the user works in.
/// </summary>
public static class CatiaAppManager
{
    /// <summary>The active document, or null without CATIA or an open document.</summary>
    public static Document Acd => CatiaApp.Application?.ActiveDocument;

    /// <summary>
    /// The part of the active part document; in a product, the part of the first selected element.
    /// Null when neither gives one.
    /// </summary>
    public static Part Part => Acd switch
    {
        PartDocument partDocument => partDocument.Part,
        Document document when document.Selection.Count > 0 => GetPart(document.Selection.Item(1)),
        _ => null
    };

    /// <summary>The part the selected element lies in: its document's, or its leaf product's.</summary>
    public static Part GetPart(SelectedElement element) =>
        (element.Document as PartDocument)?.Part
        ?? ((element.LeafProduct as Product)?.ReferenceProduct.Parent as object as PartDocument)?.Part;
}

/// <summary>Short messages to the user.</summary>
public static class MessageBoxHelper
{
    /// <summary>Shows the messages instead of the message box when set.</summary>
    public static Action<string> Show { get; set; }

    public static void TipMessage(string message)
    {
        if (Show != null) Show(message);
        else MsgWrapper.Show(message);
    }
}

public static class ThreadHelper
{
    /// <summary>CATIA's automation objects live in a single-threaded apartment: throws on an MTA thread.</summary>
    public static void EnsureSTA()
    {
        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
            throw new InvalidOperationException("CATIA must be called from an STA thread.");
    }
}
