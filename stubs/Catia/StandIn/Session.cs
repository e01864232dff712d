// Stand-in for CATIA V5 (the host program, not rebuilt): the application, its documents and windows, viewers.
// A test builds a session with `new StandInApplication()` and hands it to the program (ICatia.App).
namespace CatiaStandIn;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using INFITF;

public class StandInApplication : StandInObject, Application
{
    public StandInApplication() : base("CATIA V5")
    {
        Documents = new StandInDocuments(this);
        Windows = new StandInWindows(this);
        SystemConfiguration = new StandInSystemConfiguration { Owner = this };
    }

    public override Application Application => this;

    public StandInDocuments Documents { get; }
    Documents Application.Documents => Documents;

    public StandInWindows Windows { get; }
    Windows Application.Windows => Windows;

    public Window ActiveWindow => Windows.Active;

    public Document ActiveDocument => Windows.Active?.Document;

    public string StatusBar { get; set; } = "";
    public bool Interactive { get; set; } = true;
    public bool DisplayFileAlerts { get; set; } = true;
    public bool Visible { get; set; } = true;
    public SystemConfiguration SystemConfiguration { get; }

    /// <summary>Commands started, in order. StartCommand only records; it does not change WorkbenchId.</summary>
    public List<string> Commands { get; } = new();

    public string WorkbenchId { get; set; } = "";

    public void StartCommand(string iCommandId) => Commands.Add(iCommandId);

    public string GetWorkbenchId() => WorkbenchId;

    /// <summary>What a drawing view shows (xmin, xmax, ymin, ymax) when its Size is read; a test gives it (nothing is projected), else all 0.</summary>
    public Func<StandInDrawingView, double[]> ViewBox { get; set; }
}

public class StandInSystemConfiguration : StandInObject, SystemConfiguration
{
    public int Version { get; set; } = 5;
    public int Release { get; set; } = 28;
    public int ServicePack { get; set; } = 0;

    private readonly Dictionary<string, string> _installPaths = new();

    /// <summary>The folder set for a part of the installation (e.g. "Printing"); "" until set.</summary>
    public string GetInstallPathEx(string iName) => _installPaths.GetValueOrDefault(iName, "");

    public void SetInstallPathEx(string iName, string iPath) => _installPaths[iName] = iPath;
}

public class StandInDocuments : StandInCollection<Document>, Documents
{
    private readonly Dictionary<string, int> _counters = new();

    public StandInDocuments(StandInApplication app) : base(app, "Documents") { }

    /// <summary>New document of type "Part", "Product", "Drawing" or "Material", named Part1, Product2, …; it becomes active.</summary>
    public Document Add(string iDocType)
    {
        _counters[iDocType] = _counters.GetValueOrDefault(iDocType) + 1;
        return Show(Append(StandInDocument.Create(iDocType, iDocType + _counters[iDocType])));
    }

    /// <summary>The open document of that full name, else a new one of the file's type if the file exists; it becomes active.</summary>
    public Document Open(string iFileName) => Show(Find(iFileName) ?? Append(Load(iFileName)));

    /// <summary>Like Open, without a window.</summary>
    public Document Read(string iFileName) => Find(iFileName) ?? Append(Load(iFileName));

    /// <summary>A new document in the session without a window, as AddNewComponent makes them.</summary>
    internal StandInDocument AddHidden(string iDocType, string partNumber) => (StandInDocument)Append(StandInDocument.Create(iDocType, partNumber));

    private Document Find(string fullName) => List.FirstOrDefault(d => string.Equals(d.FullName, fullName, StringComparison.OrdinalIgnoreCase));

    private static StandInDocument Load(string fileName)
    {
        if (!File.Exists(fileName)) throw new COMException($"File not found: {fileName}");
        var type = Path.GetExtension(fileName).ToLowerInvariant() switch
        {
            ".catpart" => "Part",
            ".catproduct" => "Product",
            ".catdrawing" => "Drawing",
            ".catmaterial" => "Material",
            _ => throw new COMException($"Not a CATIA document: {fileName}")
        };
        var doc = StandInDocument.Create(type, Path.GetFileNameWithoutExtension(fileName));
        doc.SetFullName(Path.GetFullPath(fileName));
        return doc;
    }

    private Document Show(Document doc)
    {
        var d = (StandInDocument)doc;
        d.Window ??= ((StandInApplication)Owner).Windows.Append(new StandInWindow(d)) as StandInWindow;
        d.Activate();
        return doc;
    }
}

public class StandInWindows : StandInCollection<Window>, Windows
{
    public StandInWindows(StandInApplication app) : base(app, "Windows") { }

    public StandInWindow Active { get; set; }
}

/// <summary>A document window with one 3D viewer.</summary>
public class StandInWindow : StandInObject, SpecsAndGeomWindow
{
    public StandInWindow(StandInDocument document) : base(document.Name) => Document = document;

    public StandInDocument Document { get; }

    public string Caption { get => Name; set => Name = value; }

    public StandInViewer3D Viewer { get; } = new();

    public Viewer ActiveViewer => Viewer;

    public CatSpecsAndGeomWindowLayout Layout { get; set; } = CatSpecsAndGeomWindowLayout.catWindowSpecsAndGeom;

    public void Activate() => ((StandInWindows)Owner).Active = this;

    public void Close() => Document.Close();

    /// <summary>Writes a placeholder file under the name (nothing is rendered); the files a test names are what it checks.</summary>
    public void PrintToFile(string iFileName)
    {
        if (!Path.IsPathRooted(iFileName)) throw new COMException($"Cannot print to '{iFileName}'.");
        File.WriteAllText(iFileName, $"CATIA stand-in print of {Document.Name}");
    }
}

/// <summary>A viewer that draws nothing (no renderer): it records what it is asked to do.</summary>
public class StandInViewer3D : StandInObject, Viewer3D
{
    private object[] _background = [0.2, 0.2, 0.4];

    public StandInViewer3D() : base("Viewer3D") => Viewpoint3D = new StandInViewpoint3D { Owner = this };

    public int Width { get; set; } = 1024;
    public int Height { get; set; } = 768;
    public Viewpoint3D Viewpoint3D { get; set; }
    public int UpdateCount { get; private set; }
    public int ReframeCount { get; private set; }

    /// <summary>CaptureToFile calls; no file is written.</summary>
    public List<(CatCaptureFormat Format, string File)> Captures { get; } = new();

    public void Update() => UpdateCount++;
    public void Reframe() => ReframeCount++;
    public void CaptureToFile(CatCaptureFormat iFormat, string iFile) => Captures.Add((iFormat, iFile));
    public void GetBackgroundColor(ref object[] oColor) => Array.Copy(_background, oColor, 3);
    public void PutBackgroundColor(object[] iColor) => _background = (object[])iColor.Clone();
}

public class StandInViewpoint3D : StandInObject, Viewpoint3D
{
    public double[] Origin { get; set; } = [0, 0, 1000];
    public double[] Sight { get; set; } = [0, 0, -1];
    public double[] Up { get; set; } = [0, 1, 0];
    public CatProjectionMode ProjectionMode { get; set; } = CatProjectionMode.catProjectionCylindric;
    public double FocusDistance { get; set; } = 1000;
    public double FieldOfView { get; set; } = 30;

    public void GetOrigin(ref object[] oOrigin) => Fill(Origin, oOrigin);
    public void GetSightDirection(ref object[] oSight) => Fill(Sight, oSight);
    public void GetUpDirection(ref object[] oUp) => Fill(Up, oUp);
    public void PutSightDirection(object[] iSight) => Sight = ToDoubles(iSight);
    public void PutUpDirection(object[] iUp) => Up = ToDoubles(iUp);

    internal static void Fill(double[] from, Array to)
    {
        for (var i = 0; i < from.Length; i++) to.SetValue(from[i], i);
    }

    internal static double[] ToDoubles(object[] values) => Array.ConvertAll(values, Convert.ToDouble);
}
