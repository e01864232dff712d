using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using CatiaAider.Shared.Helpers;
using INFITF;
using KnowledgewareTypeLib;
using MECMOD;
using MiniExcelLibs;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels
{
    /// <summary>Lengths derived from a fastener's catalogue data (mm).</summary>
    public static class DataUtils
    {
        /// <summary>The length less the thickness of the washer the fastener carries (GasketThickness, none when blank).</summary>
        public static float CalcLengthWithoutWasher(FastenerInfo fastener, float length) =>
            length - (float)Number(fastener.Description?.GasketThickness);

        /// <summary>
        /// The thread length b of a partly threaded screw of this length (ISO 4014: 2d + 6 up to 125 mm, 2d + 12 up
        /// to 200 mm, 2d + 25 beyond), at most the length; empty for pins.
        /// </summary>
        public static string CalHalfThreadLength(FastenerInfo fastener, float length)
        {
            if (fastener.TypeName == "Pin") return "";
            var d = Number(fastener.Description?.DefaultDiameterSize);
            var b = 2 * d + (length <= 125 ? 6 : length <= 200 ? 12 : 25);
            return Math.Min(b, length).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The number a text starts with ("M8" → 8, "2.5mm" → 2.5); 0 when it has none.</summary>
        public static double Number(string text)
        {
            var digits = new string((text ?? "").SkipWhile(c => !char.IsDigit(c)).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            return double.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }
    }

    /// <summary>One row of the fastener catalogue workbook (Resources/FastenerCatalog.xlsx).</summary>
    public class FastenerCatalogRow
    {
        public string Title { get; set; }
        public string FileName { get; set; }
        public string TypeName { get; set; }

        /// <summary>The lengths, separated by ',' or ';'.</summary>
        public string Lengths { get; set; }
        public float LengthMm { get; set; }
        public string RelationName { get; set; }
        public string Describe { get; set; }
        public string StandardNumber { get; set; }
        public string DefaultDiameterSize { get; set; }
        public string PinDiameterSize { get; set; }
        public string PinBreakSize { get; set; }
        public string DefaultSurfaceTreatment { get; set; }
        public string GasketThickness { get; set; }
        public string MaximumGripLength { get; set; }

        public static List<FastenerInfo> Load(string path) => !File.Exists(path)
            ? new List<FastenerInfo>()
            : MiniExcel.Query<FastenerCatalogRow>(path).Where(r => !string.IsNullOrWhiteSpace(r.FileName)).Select(r => r.ToFastener()).ToList();

        private FastenerInfo ToFastener() => new()
        {
            Title = Title ?? FileName,
            FileName = FileName,
            TypeName = TypeName,
            LengthMmList = (Lengths ?? "").Split(',', ';').Select(l => (float)DataUtils.Number(l)).Where(l => l > 0).ToList(),
            LengthMm = LengthMm,
            Length = LengthMm,
            Description = new Description
            {
                Title = Title, RelationName = RelationName, Describe = Describe, StandardNumber = StandardNumber,
                DefaultDiameterSize = DefaultDiameterSize, PinDiameterSize = PinDiameterSize, PinBreakSize = PinBreakSize,
                DefaultSurfaceTreatment = DefaultSurfaceTreatment, GasketThickness = GasketThickness, MaximumGripLength = MaximumGripLength
            }
        };
    }

    /// <summary>
    /// The count tables, one JSON file per project in the program's BoltCountProjects folder. "新建项目" is the default
    /// project, always listed and never deleted.
    /// </summary>
    public static class ProjectPathManager
    {
        public const string DefaultProject = "新建项目";

        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "BoltCountProjects");

        public static string CurrentProject { get; private set; } = DefaultProject;

        public static string PathOf(string project) => Path.Combine(Folder, project + ".json");

        public static List<string> ProjectNames =>
            new[] { DefaultProject }.Concat(Directory.Exists(Folder)
                ? Directory.GetFiles(Folder, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n)
                : Enumerable.Empty<string>()).Distinct().ToList();

        /// <summary>Makes the project current; with create, a project that does not exist yet is made (empty).</summary>
        public static void AddOrSwitchProject(string project, bool create = true)
        {
            if (string.IsNullOrWhiteSpace(project) || project.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException($"项目名无效：{project}");
            if (create && !File.Exists(PathOf(project))) Save(project, new List<ProjectRow>());
            CurrentProject = project;
        }

        public static void DeleteProject(string project)
        {
            if (project == DefaultProject) return;
            File.Delete(PathOf(project));
            if (CurrentProject == project) CurrentProject = DefaultProject;
        }

        public static List<ProjectRow> Load(string project) => File.Exists(PathOf(project))
            ? JsonSerializer.Deserialize<List<ProjectRow>>(File.ReadAllText(PathOf(project))) ?? new List<ProjectRow>()
            : new List<ProjectRow>();

        public static void Save(string project, List<ProjectRow> rows)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(PathOf(project), JsonSerializer.Serialize(rows, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    /// <summary>A row of a count table as the project file keeps it.</summary>
    public class ProjectRow
    {
        public string FileName { get; set; }
        public float Length { get; set; }
        public string SurfaceTreatment { get; set; }
        public int Count { get; set; }
        public string Description { get; set; }
        public string LengthWithoutWasher { get; set; }
        public string HaflThreadLength { get; set; }
    }

    public class SettingComboBoxItem
    {
        public string Title { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A choice setting: its options and the one selected.</summary>
    public class SettingItem
    {
        public List<SettingComboBoxItem> Items { get; set; } = new();
        public object SelectedValue { get; set; }
    }

    public static class CatiaFastenerInsertSettings
    {
        public const string LengthRoundingMode = "CatiaFastenerInsert:LengthRoundingMode";

        /// <summary>No rounding: the middle length of the list is proposed.</summary>
        public const string LengthRoundingNone = "None";
    }

    /// <summary>The program's choice settings, read from the settings file (ConfigHelper); the first option by default.</summary>
    public static class AppSettings
    {
        private static readonly Dictionary<string, string[]> Options = new()
        {
            // Lengths proposed for a fastener: none (middle length) or the last one ending in 0 or 5.
            [CatiaFastenerInsertSettings.LengthRoundingMode] = new[] { CatiaFastenerInsertSettings.LengthRoundingNone, "0", "5" }
        };

        public static SettingItem GetSetting(string key)
        {
            var items = Options[key].Select(v => new SettingComboBoxItem { Title = v, Value = v }).ToList();
            var stored = ConfigHelper.GetValue(key);
            return new SettingItem { Items = items, SelectedValue = items.FirstOrDefault(i => i.Value == stored) ?? items[0] };
        }
    }

    public static class ExcelHelper
    {
        /// <summary>The zero-based index of a column name: "A" → 0, "Z" → 25, "AA" → 26.</summary>
        public static int StringToColumnIndex(string column) =>
            column.Trim().ToUpperInvariant().Aggregate(0, (index, c) => index * 26 + (c - 'A' + 1)) - 1;
    }

    public static class props
    {
        /// <summary>Brings the part's derived values (mass properties) up to date before they are read.</summary>
        public static void Advanced(PartDocument document) => document.Part.Update();
    }

    /// <summary>Project extensions the count's export uses on CATIA objects (not CATIA members).</summary>
    public static class BoltCountCatiaEx
    {
        extension(Part part)
        {
            /// <summary>The user properties of the part (those of its product).</summary>
            public Parameters UserRefProperties => ((PartDocument)part.Parent).Product.UserRefProperties;

            /// <summary>The parameters the export updates: the user properties.</summary>
            public Parameters UpdatableObjects => part.UserRefProperties;

            public PartMaterial Material => new(part);
        }

        public static string GetString(this Parameters parameters, string name) => ((StrParam)parameters.Item(name)).Value;

        public static RealParam GetRealValue(this Parameters parameters, string name) => (RealParam)parameters.Item(name);

        extension(RealParam parameter)
        {
            /// <summary>The value in the model's units.</summary>
            public double ValueInM => parameter.Value;
        }

        extension(Parameter parameter)
        {
            /// <summary>1: the parameter is shown in the tree; 0: hidden.</summary>
            public int Show
            {
                get => parameter.Hidden ? 0 : 1;
                set => parameter.Hidden = value == 0;
            }
        }

        /// <summary>Rebuilds the body.</summary>
        public static void Reapply(this Body body) => PartOf(body).UpdateObject(body);

        /// <summary>Shows every body of the part.</summary>
        public static void ShowAll(this Body body, object shell)
        {
            var part = PartOf(body);
            var selection = ((Document)part.Parent).Selection;
            selection.Clear();
            foreach (Body item in part.Bodies) selection.Add(item);
            selection.VisProperties.SetShow(CatVisPropertyShow.catVisPropertyShowAttr);
            selection.Clear();
        }

        /// <summary>Deletes the body from its part.</summary>
        public static void Delete(this Body body)
        {
            var selection = ((Document)PartOf(body).Parent).Selection;
            selection.Clear();
            selection.Add(body);
            selection.Delete();
        }

        private static Part PartOf(Body body) => (Part)((AnyObject)body.Parent).Parent;
    }

    /// <summary>The physical parameters of a part's material (kept among the part's parameters).</summary>
    public class PartMaterial(Part part)
    {
        public Parameter GetPhysicalParameter(string name) => part.Parameters.Item(name);

        public void SetPhysicalParameter(string name, double value) =>
            part.Parameters.Item(name).ValuateFromString(value.ToString(CultureInfo.InvariantCulture));
    }
}

namespace Infrastructure.FileSystem.Components
{
    public static class Directory
    {
        /// <summary>The folder save dialogs open in: the user's documents.</summary>
        public static string LastSaveDir(bool createIfMissing) =>
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
    }
}
