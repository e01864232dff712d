namespace CatiaInterop.Safe;

using System;
using System.Runtime.InteropServices;
using CatiaInterop.Shared;
using MECMOD;

/// <summary>
/// The active part document of the connected CATIA for the length of a using block; disposing lets go of it
/// (on Windows the COM object is released).
/// </summary>
public sealed class SafeCaaPartDocument : IDisposable
{
    private SafeCaaPartDocument(PartDocument document) => CatObject = document;

    public PartDocument CatObject { get; private set; }

    /// <summary>The active document as a part document; throws when CATIA has none active or it is no part.</summary>
    public static SafeCaaPartDocument Active() =>
        new(CatiaApp.Application?.ActiveDocument as PartDocument ?? throw new InvalidOperationException("No part document is active in CATIA."));

    public void Dispose()
    {
        if (CatObject is not null && Marshal.IsComObject(CatObject)) Marshal.ReleaseComObject(CatObject);
        CatObject = null;
    }
}
