using System;
using System.Globalization;
using System.IO;

namespace CatiaAider;

/// <summary>
/// The program's static settings: the UI language, the side menu's module names in it, and the
/// extension folder beside the program.
/// </summary>
public static class StVar
{
    /// <summary>Chinese UI when the user's UI culture is Chinese, else English.</summary>
    public static bool IsCnUI { get; set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh";

    /// <summary>The EX folder beside the program (CATIA version control, gear library).</summary>
    public static string ExtensionFolderPath => Path.Combine(AppContext.BaseDirectory, "EX");

    private static string T(string cn, string en) => IsCnUI ? cn : en;

    public static string HomeModuleName => T("首页", "Home");
    public static string AddProductModuleName => T("添加产品", "Add Products");
    public static string CreateHolesModuleName => T("创建孔", "Create Holes");
    public static string SectionSketchModuleName => T("截面草图", "Section Sketch");
    public static string BoltInsertModuleName => T("插入螺栓", "Insert Bolts");
    public static string HoleCheckModuleName => T("孔检查", "Hole Check");
    public static string RePartNumberModuleName => T("重命名零件号", "Renumber Parts");
    public static string TextSketchModuleName => T("文字草图", "Text Sketch");
    public static string SetColorModuleName => T("设置颜色", "Set Colours");
    public static string ToExcelModuleName => T("导出BOM", "BOM to Excel");
    public static string DrawingModuleName => T("工程图", "Drawings");
    public static string CatiaCollisionGroupName => T("碰撞检查", "Collision Check");
    public static string EasyCatiaModulesName => T("CATIA工具", "Easy CATIA");
    public static string ModelingHelpModuleName => T("建模辅助", "Modeling Help");
    public static string VolumFoamateModuleName => T("体积格式", "Volume Format");
    public static string PrdOpModuleName => T("产品操作", "Product Operations");
    public static string MultMdlModuleName => T("多模型转换", "Multi-Model Conversion");
    public static string FlatPartByAngleModuleName => T("按角度展平零件", "Flat Part by Angle");
    public static string ConfigSelectModuleName => T("选择配置", "Selection Config");
    public static string ExportServerFatPartsName => T("导出服务器零件", "Export Server Parts");
    public static string AboutModuleName => T("关于", "About");
}

/// <summary>
/// Keys of the window settings (each equals its property's name in WindowApplicationSettings) and
/// message texts.
/// </summary>
public static class TextLang
{
    public const string KeyAppWin = "WinLocation";
    public const string KeyAppWinHeight = "WinHeight";
    public const string KeyInitTime = "InitTime";
    public static string FailGetHandle => StVar.IsCnUI ? "：获取窗口句柄失败" : ": failed to get the window handle";
}

/// <summary>
/// The first commit's hidden-string table. Its texts are not in the repository and are not decoded
/// here: each key stands for itself.
/// </summary>
public static class StringResolver
{
    public static class Decoder
    {
        public static string rpFcYDnAIM(int key) => key.ToString(CultureInfo.InvariantCulture);
    }
}
