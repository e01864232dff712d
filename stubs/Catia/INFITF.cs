// Stand-in for CATIA V5's INFITF type library (application, documents, windows, viewers, selections).
// Interfaces only; the in-memory classes behind them are in StandIn/. Members are those the project's code calls.
namespace INFITF;

using System;
using System.Collections;

public interface AnyObject
{
    string Name { get; set; }
    /// <summary>Late-bound in CATIA: the parent document, product or collection.</summary>
    dynamic Parent { get; }
    Application Application { get; }
    object GetItem(string iIDName);
}

public interface Collection : AnyObject, IEnumerable
{
    int Count { get; }
}

public interface Factory : AnyObject { }

public interface Workbench : AnyObject { }

public interface Reference : AnyObject
{
    string DisplayName { get; }
}

public interface Application : AnyObject
{
    Documents Documents { get; }
    Windows Windows { get; }
    Document ActiveDocument { get; }
    Window ActiveWindow { get; }
    string StatusBar { get; set; }
    bool Interactive { get; set; }
    bool DisplayFileAlerts { get; set; }
    bool Visible { get; set; }
    SystemConfiguration SystemConfiguration { get; }
    void StartCommand(string iCommandId);
    string GetWorkbenchId();
}

public interface SystemConfiguration : AnyObject
{
    int Version { get; }
    int Release { get; }
    int ServicePack { get; }
    string GetInstallPathEx(string iName);
    void SetInstallPathEx(string iName, string iPath);
}

public interface Documents : Collection
{
    Document Add(string iDocType);
    Document Open(string iFileName);
    Document Read(string iFileName);
    Document Item(object iIndex);
}

public interface Document : AnyObject
{
    string FullName { get; }
    string Path { get; }
    bool ReadOnly { get; }
    Selection Selection { get; }
    void Activate();
    void Close();
    void Save();
    void SaveAs(string iFileName);
    void ExportData(string iFileName, string iFormat);
    Workbench GetWorkbench(string iWorkbenchName);
}

public interface Windows : Collection
{
    Window Item(object iIndex);
}

public interface Window : AnyObject
{
    string Caption { get; set; }
    Viewer ActiveViewer { get; }
    void Activate();
    void Close();
    /// <summary>Prints the window's document to a file with the current printer settings.</summary>
    void PrintToFile(string iFileName);
}

public enum CatSpecsAndGeomWindowLayout
{
    catWindowSpecsOnly,
    catWindowGeomOnly,
    catWindowSpecsAndGeom
}

public interface SpecsAndGeomWindow : Window
{
    CatSpecsAndGeomWindowLayout Layout { get; set; }
}

public enum CatCaptureFormat
{
    catCaptureFormatCGM,
    catCaptureFormatEMF,
    catCaptureFormatTIFF,
    catCaptureFormatTIFFGreyScale,
    catCaptureFormatBMP,
    catCaptureFormatJPEG
}

public interface Viewer : AnyObject
{
    int Width { get; }
    int Height { get; }
    void Update();
    void Reframe();
    void CaptureToFile(CatCaptureFormat iFormat, string iFile);
    void GetBackgroundColor(ref object[] oColor);
    void PutBackgroundColor(object[] iColor);
}

public interface Viewer3D : Viewer
{
    Viewpoint3D Viewpoint3D { get; set; }
}

public enum CatProjectionMode
{
    catProjectionConic,
    catProjectionCylindric
}

public interface Viewpoint3D : AnyObject
{
    CatProjectionMode ProjectionMode { get; set; }
    double FocusDistance { get; set; }
    double FieldOfView { get; set; }
    void GetOrigin(ref object[] oOrigin);
    void GetSightDirection(ref object[] oSight);
    void GetUpDirection(ref object[] oUp);
    void PutSightDirection(object[] iSight);
    void PutUpDirection(object[] iUp);
}

public interface Selection : AnyObject
{
    int Count { get; }
    VisPropertySet VisProperties { get; }
    void Add(AnyObject iObject);
    void Clear();
    void Remove(int iIndex);
    SelectedElement Item(int iIndex);
    SelectedElement Item2(int iIndex);
    void Search(string iStringBSTR);
    void Copy();
    void Paste();
    void PasteSpecial(string iFormat);
    void Delete();
    string SelectElement2(object iFilterType, string iMessage, bool iObjectSelectionBeforeCommandUsePossibility);
}

public interface SelectedElement : AnyObject
{
    AnyObject Value { get; }
    AnyObject LeafProduct { get; }
    Document Document { get; }
    Reference Reference { get; }
    string Type { get; }
}

public enum CatVisPropertyShow
{
    catVisPropertyShowAttr,
    catVisPropertyNoShowAttr
}

public interface VisPropertySet : AnyObject
{
    void SetShow(CatVisPropertyShow iShow);
    void GetShow(out CatVisPropertyShow oShow);
    void SetRealColor(int iRed, int iGreen, int iBlue, int iInheritance);
}
