/*
 * Backs a WPF view that builds a fastener bill of materials and exports it to Excel. The user
 * picks a fastener, length, surface treatment, material and count, and BoltToTable adds that pick
 * to GridDatas or merges it into a matching row. When a fastener is selected, a default length is
 * chosen from a rounding-mode setting, and then UpdateLength runs. ExportToExcel first updates the
 * active part document for each grid row, setting parameters, creating or reapplying bodies and
 * summing mass. It then fills a copy of an Excel template, resets names, parameters and bodies,
 * and writes the file chosen in a save dialog. Project commands switch, create or delete projects
 * through ProjectPathManager and then call ReloadProject.
 */
using CatiaInterop.Safe;
using MiniExcelLibs;
using NPOI.SS.Formula;
using NPOI.SS.Formula.Functions;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Prism.Commands;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Xaml.Mvvm;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels
{
    public partial class BoltCountViewModel : MyBindableBase
    {
        #region XamlBinding
        /// <summary>
        /// The full set of fasteners. SelectedFastenerChanged(string) looks entries up here by
        /// FileName.
        /// </summary>
        private List<FastenerInfo> AllFastenersList = new();

        /// <summary>
        /// Bindable fastener list for the view. It is separate from AllFastenersList, which is used
        /// for lookups by file name.
        /// </summary>
        public ObservableCollection<FastenerInfo> FastenersList { get; set; } = new();
        public ObservableCollection<string> Materials { get; set; } = new();
        public ObservableCollection<string> SurfaceTreatments { get; set; } = new();

        public ObservableCollection<string> ProjectNames { get; set; } = new();

        /// <summary>
        /// Rows of the bill of materials. BoltToTable merges into these rows, RemoveSelected
        /// removes from them, and ExportToExcel reads and mutates each row before writing one sheet
        /// row per item.
        /// </summary>
        public ObservableCollection<BoltBomItem> GridDatas { get; set; } = new();

        public FastenerInfo SelectedFastenerInfo { get; set; }
        public Description SelectedDescription { get; set; }
        /// <summary>
        /// Set by the selection handlers from the fastener's LengthMmList. SelectedLengthChanged
        /// treats 0 as "no length chosen" and skips the update.
        /// </summary>
        public float SelectedLength { get; set; }
        /// <summary>
        /// Must be greater than zero, or BoltToTable refuses to add and shows a message.
        /// </summary>
        public int BoltAddCount { get; set; }
        public string SelectedSurfaceTreatment { get; set; }
        public string SelectedProjectName { get; set; }
        public BitmapImage BoltImage { get; set; }
        public string LengthWithoutWasher { get; set; }
        public string HaflThreadLength { get; set; }
        /// <summary>
        /// In the specification text and column K, the values 空 and 123456 add no material. Column
        /// J blanks 无材料 and 123456.
        /// </summary>
        public string SelectedMaterial { get; set; }


        public DelegateCommand OpenExampleCommand { get; set; }
        public DelegateCommand<FastenerInfo> SelectedFastenerChangedCommand { get; set; }
        public DelegateCommand SelectedLengthChangedCommand { get; set; }
        public DelegateCommand<DataGrid> RemoveSelectedCommand { get; set; }
        public DelegateCommand<string> NewProjectCommand { get; set; }

        public DelegateCommand ExportToExcelCommand { get; set; }

        public DelegateCommand AddToTableCommand { get; set; }

        public DelegateCommand<string> SelectedProjectChangedCommand { get; set; }
        public DelegateCommand<string> DeleteProjectCommand { get; set; }
        /// <summary>
        /// Runs the action on a new thread set to a single-threaded apartment, which COM and WPF
        /// objects need. Join blocks the caller until the action has finished, so the call behaves
        /// synchronously.
        /// </summary>
        private static void StartSta(Action action)
        {
            var t = new Thread(() => action());
            t.SetApartmentState(ApartmentState.STA); //重点
            t.Start();
            t.Join();
        }
        #endregion

        #region Public
        /// <summary>
        /// The string argument is ignored. Any change simply refreshes the table content.
        /// </summary>
        private void GridDatasChanged(string obj)
        {
            GetContentForTable();
        }

        /// <summary>
        /// The name is passed to AddOrSwitchProject, and the view is reloaded. Any exception is
        /// shown in full in a message box instead of being propagated.
        /// </summary>
        private void NewProject(string obj)
        {
            try
            {
                ProjectPathManager.AddOrSwitchProject(obj);
                ReloadProject();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// A null selection is ignored. Otherwise the rounding-mode setting decides how the default
        /// length is taken from LengthMmList. UpdateLength then runs on whichever length was
        /// chosen.
        /// </summary>
        private void SelectedFastenerChanged(FastenerInfo obj)
        {
            if (obj != null)
            {
                SelectedFastenerInfo = obj;
                var q2 = AppSettings.GetSetting(CatiaFastenerInsertSettings.LengthRoundingMode);
                UpdateObjectStatus(obj);
                // Assumes the setting's SelectedValue is a SettingComboBoxItem. Otherwise the
                // as-cast yields null, and reading Value throws outside the try below.
                if ((q2.SelectedValue as SettingComboBoxItem).Value == CatiaFastenerInsertSettings.LengthRoundingNone)
                {
                    FillLengthWithMm();
                }
                else
                {
                    try
                    {
                        // Takes the last length whose text ends with the mode value. For example,
                        // a value "5" and lengths 8, 10, 15, 20, 25 select 25. If the lookup or
                        // the parse throws, the catch falls back to the middle-length rule.
                        SelectedLength = float.Parse((SelectedFastenerInfo.LengthMmList.LastOrDefault(x => x.ToString().EndsWith((q2.SelectedValue as SettingComboBoxItem).Value))).ToString());
                    }
                    catch (Exception e)
                    {
                        FillLengthWithMm();
                    }
                }
                UpdateLength();
            }
        }

        /// <summary>
        /// Zero means nothing is chosen yet, so UpdateLength runs only for a real length.
        /// </summary>
        private void SelectedLengthChanged()
        {
            if (SelectedLength != 0)
            {
                UpdateLength();
            }
        }

        /// <summary>
        /// An empty selection returns at once. Otherwise the user must confirm before anything is
        /// removed.
        /// </summary>
        private void RemoveSelected(DataGrid obj)
        {
            if (obj.SelectedItems.Count == 0) return;
            if (obj.SelectedItems.Count > 0)
            {
                var result = MessageBox.Show("确定删除吗", "", MessageBoxButton.OKCancel);
                if (result != MessageBoxResult.OK) return;
            }
            // The selection is copied with ToList first, because removing rows from GridDatas
            // changes the grid's SelectedItems while they are being enumerated.
            foreach (var item in obj.SelectedItems.OfType<BoltBomItem>().ToList())
            {
                GridDatas.Remove(item);
            }
            // Refreshes the table content after removal, as BoltToTable does after adding.
            GetContentForTable();
        }
        #endregion

        #region Private
        /// <summary>
        /// The directory of the executing assembly. ExportToExcel resolves
        /// Resources/articleTemplate.xlsx relative to it.
        /// </summary>
        private string GetCurrentFolder()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Like NewProject, but passes false as the second argument to AddOrSwitchProject, and
        /// exceptions are not caught here.
        /// </summary>
        private void SelectedProjectChanged(string obj)
        {
            ProjectPathManager.AddOrSwitchProject(obj, false);
            ReloadProject();
        }

        /// <summary>
        /// A null name and the "新建项目" entry are ignored. A real project is deleted only after OK is
        /// confirmed, and then the view reloads.
        /// </summary>
        private void DeleteProject(string s)
        {
            if (s == null) return;
            if (s == "新建项目") return;
            MessageBoxResult messageBoxResult = MessageBox.Show("确定删除吗", "", MessageBoxButton.OKCancel);
            if (messageBoxResult != MessageBoxResult.OK) return;
            ProjectPathManager.DeleteProject(s);
            ReloadProject();
        }

        /// <summary>
        /// Only Screw types get a length here; other types keep their previous SelectedLength. The
        /// index is Count/2 truncated: 5 lengths give index 2 (the third), and 4 lengths also give
        /// index 2. An empty list throws, the exception is swallowed, and the length is left
        /// unchanged.
        /// </summary>
        private void FillLengthWithMm()
        {
            try
            {
                if (SelectedFastenerInfo.TypeName == "Screw")
                {
                    SelectedLength = float.Parse(SelectedFastenerInfo.LengthMmList[(int)Math.Truncate(SelectedFastenerInfo.LengthMmList.Count() / 2.0m)].ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 将选中的紧固件加到GridDatas的方法
        /// </summary>
        private void BoltToTable()
        {
            // Both a selected fastener and a positive count are required; each failure shows its
            // own message and adds nothing.
            if (SelectedFastenerInfo == null)
            {
                MessageBox.Show("没有选中的紧固件");
                return;
            }
            var length = SelectedLength;
            if (BoltAddCount <= 0)
            {
                MessageBox.Show("请输入你要插入的数量");
                return;
            }
            // Rows are merged when they share file name, length and surface treatment, matched
            // exactly including the float length. A match only has its Count raised by
            // BoltAddCount; otherwise a new row is built.
            if (GridDatas.Any(x => x.FastenerInfo.FileName == SelectedFastenerInfo.FileName
            && x.FastenerInfo.Length == length
            && x.SurfaceTreatment == SelectedSurfaceTreatment))
            {
                var temp = GridDatas.Where(x => x.FastenerInfo.FileName == SelectedFastenerInfo.FileName
                  && x.FastenerInfo.Length == length
                  && x.SurfaceTreatment == SelectedSurfaceTreatment).First();
                temp.Count += BoltAddCount;
            }
            else
            {
                // The washer-free length is null when the chosen length equals the fastener's own
                // LengthMm. ExportToExcel recomputes it in that case and writes the plain length
                // in column O for null.
                var new_item = new BoltBomItem(SelectedFastenerInfo
                , length
                , SelectedSurfaceTreatment
                , BoltAddCount
                , SelectedFastenerInfo.Description.ToString()
                , length == SelectedFastenerInfo.LengthMm ? null : DataUtils.CalcLengthWithoutWasher(SelectedFastenerInfo, length).ToString()
                , DataUtils.CalHalfThreadLength(SelectedFastenerInfo, length));
                GridDatas.Add(new_item);
            }
            // Refreshes the table content after the add or merge.
            GetContentForTable();
        }

        /// <summary>
        /// Does nothing for an empty grid. The model changes run first, then the save dialog, then
        /// sheet filling, model clean-up and writing the file, in that order.
        /// </summary>
        private void ExportToExcel()
        {
            if (GridDatas.Count == 0) return;
            // The active part document stays open for the whole method and is disposed when it
            // returns.
            using var doc = SafeCaaPartDocument.Active();
            // Maps user parameters by name, using 1-based collection indexes. ToDictionary throws
            // if two parameters share a name, and the same holds for bodies below.
            var ups = Enumerable.Range(1, doc.CatObject.Part.UpdatableObjects.Count)
              .Select(x => doc.CatObject.Part.UpdatableObjects.Item(x))
              .ToDictionary(k => k.Name, v => v);
            var bodys = Enumerable.Range(1, doc.CatObject.Part.Bodies.Count)
            .Select(x => doc.CatObject.Part.Bodies.Item(x))
            .ToDictionary(k => k.Name, v => v);

            // The template sits beside the assembly; the workbook is loaded from it and later
            // written to a new file.
            var path = GetCurrentFolder() + "/Resources/articleTemplate.xlsx";
            IWorkbook workbook;
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            workbook = new XSSFWorkbook(stream);
            ISheet sheet = workbook.GetSheetAt(0);
            IRow mainRow = null;
            IRow wRow = null;
            IRow surfaceTreatmentRow = null;
            IRow materialRow = null;
            // Scans every cell of the first sheet, and a later matching row replaces an earlier
            // one. The checks are substring tests in else-if order, so a cell containing both
            // "main" and "W" marks only mainRow. wRow is the header row whose cell texts select
            // what each column gets when rows are written.
            foreach (IRow row in sheet)
            {
                foreach (ICell cell in row)
                {
                    // 在这里处理每个单元格
                    string value = cell.ToString();
                    if (value.Contains("main"))
                    {
                        mainRow = row;
                    }
                    else if (value.Contains("W"))
                    {
                        wRow = row;
                    }
                    else if (value.Contains("surfaceTreatment"))
                    {
                        surfaceTreatmentRow = row;
                    }
                    else if (value.Contains("material"))
                    {
                        materialRow = row;
                    }
                }
            }
            // Mass is summed over all rows here and written only once, in column H of the last
            // row.
            var total_mass = (float)0;
            // Numbers the rows from 1. Sheet rows are created at index + 2, so the first item goes
            // to zero-based row 3.
            int index = 1;
            foreach (var gridItem in GridDatas)
            {
                var te = gridItem?.FastenerInfo;
                // The body name is the file name plus the length, for example "F1_L=30". Screw
                // types append ",b=<washer-free length>mm", giving "F1_L=30,b=22mm" when that
                // length is 22.
                var newBodyName = te.FileName + "_L=" + gridItem.Length;
                if (te.TypeName == "Screw" || te.TypeName == "ScrewWithCap")
                {
                    try
                    {
                        // When the catalogue length was kept, the stored washer-free length is
                        // null, so it is computed here. Any failure shows a message and returns
                        // before anything is written to Excel.
                        if (gridItem.Length == te.LengthMm)
                        {
                            newBodyName += ",b=" + DataUtils.CalcLengthWithoutWasher(te, te.LengthMm).ToString() + "mm";
                        }
                        else
                        {
                            newBodyName += ",b=" + gridItem.LengthWithoutWasher + "mm";
                        }
                    }
                    catch
                    {
                        MessageBox.Show("紧固件缺少长度信息");
                        return;
                    }
                }


                //模型中不存在所选紧固件，直接插入
                if (!ups.ContainsKey(te.Description.RelationName))
                {
                    var ukCache = doc.CatObject.Part.UserRefProperties;
                    var uk = ukCache.CreateString(te.Description.RelationName, "");
                    uk.ValuateFromString((gridItem.Length / 1000).ToString());
                    doc.CatObject.Part.UpdateObject(uk);
                    ups.Add(uk.Name, uk);
                }
                else
                {
                    ups[te.Description.RelationName].ValuateFromString((gridItem.Length / 1000).ToString());
                    doc.CatObject.Part.UpdateObject(ups[te.Description.RelationName]);
                }
                // Existing bodies are reapplied unless the name contains TP. TP names always get a
                // new body with the FlDihPH suffix and FreezeUpdateFlag 1, while other cases get
                // flag 0.
                if (bodys.ContainsKey(newBodyName))
                {
                    if (newBodyName.Contains("TP"))
                    {
                        //声明新建的body的名字
                        //资料规定紧固件模型中标志性点表示，如Φ10×70×50 需要打打孔时名字里带FlDihPH，只需要在此基础上加TP 表示是动态孔的标志性点
                        var resultBody = doc.CatObject.Part.Bodies.Add();
                        resultBody.Name = newBodyName + "FlDihPH";
                        gridItem.FreezeUpdateFlag = 1;
                    }
                    else
                    {
                        //同一个文件及长度的紧固件直接repeat即可
                        doc.CatObject.Part.Bodies.Item(newBodyName).Reapply();
                        gridItem.FreezeUpdateFlag = 0;
                    }
                }
                else
                {
                    // A new body is stored in bodys under the unsuffixed name, even when its real
                    // name carries FlDihPH. A later row with the same name then takes the
                    // existing-body branch above.
                    if (newBodyName.Contains("TP"))
                    {
                        //声明新建的body的名字
                        var resultBody = doc.CatObject.Part.Bodies.Add();
                        resultBody.Name = newBodyName + "FlDihPH";
                        gridItem.FreezeUpdateFlag = 1;
                    }
                    else
                    {
                        var resultBody = doc.CatObject.Part.Bodies.Add();
                        resultBody.Name = newBodyName;
                        gridItem.FreezeUpdateFlag = 0;
                    }

                    //创建新的body并新增到列表中，包含多轮迭代中创造出来的
                    bodys.Add(newBodyName, doc.CatObject.Part.Bodies.Item(newBodyName.Contains("TP") ? newBodyName + "FlDihPH" : newBodyName));
                }


                //爬取实际添加的数量
                {
                    // A Pin adds its mass once whatever its Count; other types add Count times the
                    // PracticalMass. For example, Count 4 at 0.01 adds 0.04. Exceptions propagate
                    // and abort the export.
                    try
                    {
                        props.Advanced(doc.CatObject);
                        //获取实际应该添加的数量
                        var extractCount = te.TypeName == "Pin" ? 1 : gridItem.Count;
                        total_mass += extractCount * (float)doc.CatObject.Product.UserRefProperties.GetRealValue("PracticalMass").ValueInM;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }

                // Description and Specification are read from the part's user properties and
                // recreated on the product as visible properties. Specification is then created
                // again with the text built below.
                var newDescName = doc.CatObject.Part.UserRefProperties.GetString("Description");
                var newSpecification = doc.CatObject.Part.UserRefProperties.GetString("Specification");
                {
                    var doc3 = doc.CatObject.Product;

                    // there may be diffrerence between ref and inst, beware !!!!!
                    var a = doc3.UserRefProperties.CreateString("Description", newDescName);
                    a.Show = 1;
                    var b = doc3.UserRefProperties.CreateString("Specification", newSpecification);
                    b.Show = 1;
                    // 材料为 空、123456 时规格中不加材料
                    var _specification = string.Join('*'
                     , gridItem.FastenerInfo.Description.StandardNumber
                     , gridItem.FastenerInfo.TypeName == "Pin" ? gridItem.FastenerInfo.Description.PinDiameterSize : gridItem.FastenerInfo.Description.DefaultDiameterSize
                     , gridItem.Length);

                    // The specification starts as standard number, diameter and length joined by
                    // '*', using the pin diameter for Pin; for example, "S1*M8*30". A pin break
                    // size is appended with a space, and the check diameter is added only when a
                    // break size exists.
                    if (!string.IsNullOrEmpty(gridItem.FastenerInfo.Description.PinBreakSize))
                    {
                        _specification += " " + gridItem.FastenerInfo.Description.PinBreakSize;
                        if (!string.IsNullOrEmpty(gridItem.FastenerInfo.Description.MaximumGripLength))
                        {
                            _specification += "(校核直径" + gridItem.FastenerInfo.Description.MaximumGripLength + ")";
                        }
                    }

                    // " GB" is always appended, and the material follows unless it is 空 or 123456.
                    _specification += " GB";

                    if (SelectedMaterial != "空" && SelectedMaterial != "123456")
                    {
                        _specification += ", " + SelectedMaterial;
                    }

                    // there may be diffrerence between ref and inst, beware !!!!
                    var c = doc3.UserRefProperties.CreateString("Specification", _specification);
                    // This second Specification property carries the text built above, which
                    // differs from the value copied from the part.
                    c.Show = 1;
                }

                // Pins skip this step. For other types, the part is renamed to the body name with
                // FlDihPH while MassDensity is read and written back, and then the original name
                // is restored.
                if (gridItem.FastenerInfo.TypeName != "Pin")
                {
                    var part_name_before = doc.CatObject.Part.Name;
                    doc.CatObject.Part.Name = newBodyName+ "FlDihPH";
                    var mat_Para = doc.CatObject.Part.Material.GetPhysicalParameter("MassDensity");
                    var mat_Value = Convert.ToDouble(mat_Para.ValueAsString());

                     doc.CatObject.Part.Material.SetPhysicalParameter("MassDensity", mat_Value);
                    doc.CatObject.Part.Name = part_name_before;

                    // set up surface treatment property
                    if (gridItem.SurfaceTreatment == "空")
                    {
                        // An empty (空) treatment is rewritten in the grid row itself, to the
                        // default treatment or to "-" when the default is null, "0", 空 or 123456.
                        // The change persists, so column L and later BoltToTable merges see the
                        // rewritten value.
                        if (
                            gridItem.FastenerInfo.Description.DefaultSurfaceTreatment == null
                            || gridItem.FastenerInfo.Description.DefaultSurfaceTreatment == "0"
                            || gridItem.FastenerInfo.Description.DefaultSurfaceTreatment == "空"
                            || gridItem.FastenerInfo.Description.DefaultSurfaceTreatment == "123456")
                        {
                            gridItem.SurfaceTreatment = "-";
                        }
                        else
                        {
                            gridItem.SurfaceTreatment = gridItem.FastenerInfo.Description.DefaultSurfaceTreatment;
                        }
                    }
                    else
                    {
                        // 在这里进行相关CatPart文件临时属性处理
                        var ukCache = doc.CatObject.Part.UserRefProperties;
                        // For a real treatment, a "surfaceTreatment" parameter is created. It is
                        // valued with length/1000 like the RelationName parameter and stored in
                        // ups, replacing any earlier entry of that name.
                        var uk = ukCache.CreateString("surfaceTreatment", gridItem.SurfaceTreatment);
                        uk.ValuateFromString((gridItem.Length / 1000).ToString());
                        doc.CatObject.Part.UpdateObject(uk);
                        ups[uk.Name] = uk;
                    }
                }
            }

            string fileName;
            // The default file name is the RelationName of the selected fastener, or of the first
            // row if none is selected, plus "-", a compact timestamp and ".xlsx". Cancelling
            // returns after the model changes above but before the body and parameter resets
            // below.
            using var dialog = new System.Windows.Forms.SaveFileDialog
            {
                Title = "保存文件",
                Filter = "All files (*.*)|*.*",
                FilterIndex = 1,
                RestoreDirectory = true,
                FileName = (SelectedFastenerInfo ?? GridDatas[0].FastenerInfo).Description.RelationName + "-" + GetFormatDate() + ".xlsx",
                InitialDirectory = Infrastructure.FileSystem.Components.Directory.LastSaveDir(true)
            };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            fileName = dialog.FileName;
            int k = 1;
            // The counter is inserted before the extension until the name is free. For example
            // "out.xlsx" becomes "out(1).xlsx", then "out(2).xlsx".
            while (File.Exists(fileName))
            {
                fileName = Path.Combine(Path.GetDirectoryName(dialog.FileName), $"{Path.GetFileNameWithoutExtension(dialog.FileName)}({k++}){Path.GetExtension(dialog.FileName)}");
            }
            // Second pass over the rows, laying out each row by the header codes in wRow.
            foreach (var gridItem in GridDatas)
            {

                var row = sheet.CreateRow(index + 2);
                // Each header cell's text is a column code, and its style is copied to the new
                // cell. Missing header cells leave that column empty.
                for (int cellIndex = 0; cellIndex < wRow.LastCellNum; cellIndex++)
                {
                    var headerCell = wRow.GetCell(cellIndex);
                    if (headerCell == null) continue;
                    string text = headerCell.ToString();
                    var cell = row.CreateCell(cellIndex);
                    // For a Pin, when this header resolves to the same column index as "F" and the
                    // row already has a cell at column 7, that cell is set to "1".
                    if (gridItem.FastenerInfo.TypeName == "Pin"
                        && row.Count() > 0
                        && row.FirstOrDefault(x => x.ColumnIndex == 7) != null
                        && ExcelHelper.StringToColumnIndex(text) == ExcelHelper.StringToColumnIndex("F"))
                    {
                        row.First(x => x.ColumnIndex == 7).SetCellValue("1");
                    }
                    cell.CellStyle = headerCell.CellStyle;
                    // Each code picks the value for the column. H and N are filled only on the
                    // last row, found by reference through GridDatas.Last().
                    switch (headerCell.ToString())
                    {
                        case "C": cell.SetCellValue(index.ToString()); break;
                        case "D": cell.SetCellValue(gridItem.FastenerInfo.Description.RelationName); break;
                        case "E": cell.SetCellValue(gridItem.FastenerInfo.Description.Describe == null ? "空" : gridItem.FastenerInfo.Description.Describe); break;
                        case "F": cell.SetCellValue(gridItem.Count); break;
                        case "G": cell.SetCellValue(gridItem.FastenerInfo.Description.StandardNumber); break;
                        case "H": if (gridItem == GridDatas.Last()) cell.SetCellValue(total_mass); break;
                        case "I": cell.SetCellValue(gridItem.Length.ToString()); break;
                        case "J":
                            // 无材料 and 123456 both give an empty material cell; any other value,
                            // including 空, is written as is.
                            var s = SelectedMaterial == "无材料" ? "" : SelectedMaterial;
                            cell.SetCellValue(s == "123456" ? "" : s); break;
                        // Rebuilds the specification text. The pin form puts the break size before
                        // "GB" with no space between, and the check diameter is left out.
                        case "K":
                            if (gridItem.FastenerInfo.TypeName == "Pin")
                            {
                                cell.SetCellValue(string.Join('*', gridItem.FastenerInfo.Description.StandardNumber
                                    , gridItem.FastenerInfo.Description.PinDiameterSize
                                    , gridItem.Length) + " " + gridItem.FastenerInfo.Description.PinBreakSize + "GB");
                            }
                            else
                            {
                                if (SelectedMaterial != "空" && SelectedMaterial != "123456")
                                {
                                    cell.SetCellValue(string.Join('*'
                                        , gridItem.FastenerInfo.Description.StandardNumber
                                        , gridItem.FastenerInfo.Description.DefaultDiameterSize
                                        , gridItem.Length) + " GB, " + SelectedMaterial);
                                }
                                else
                                {
                                    cell.SetCellValue(string.Join('*'
                                        , gridItem.FastenerInfo.Description.StandardNumber
                                        , gridItem.FastenerInfo.Description.DefaultDiameterSize
                                        , gridItem.Length) + " GB");
                                }
                            }
                            break;
                        case "L":
                            if (gridItem.FastenerInfo.TypeName == "Pin")
                            {
                                cell.SetCellValue(gridItem.FastenerInfo.Description.PinDiameterSize == null ? "空" : gridItem.FastenerInfo.Description.PinDiameterSize + " " + gridItem.FastenerInfo.Description.PinBreakSize);
                            }
                            else
                            {
                                // For non-pin rows, 空 has usually been rewritten during the model
                                // pass already. Both 123456 and 无涂镀层 print "-".
                                if (gridItem.SurfaceTreatment == "空")
                                {
                                    if (
                                        gridItem.FastenerInfo.Description.DefaultSurfaceTreatment == null
                                        || gridItem.FastenerInfo.Description.DefaultSurfaceTreatment == "0"
                                        || gridItem.FastenerInfo.Description.DefaultSurfaceTreatment == "123456")
                                    {
                                        cell.SetCellValue("-");
                                    }
                                    else
                                    {
                                        cell.SetCellValue(gridItem.FastenerInfo.Description.DefaultSurfaceTreatment);
                                    }
                                }
                                else if (gridItem.SurfaceTreatment is "123456" or "无涂镀层")
                                {
                                    cell.SetCellValue("-");
                                }
                                else
                                {
                                    cell.SetCellValue(gridItem.SurfaceTreatment);
                                }
                            }
                            break;
                        case "M":
                            // An empty gasket thickness is written as "0".
                            cell.SetCellValue(string.IsNullOrEmpty(gridItem.FastenerInfo.Description.GasketThickness) ? "0" : gridItem.FastenerInfo.Description.GasketThickness);
                            break;
                        case "N": if (gridItem == GridDatas.Last()) cell.SetCellValue("0"); break;
                        // A washer-free length is written in metres, so "22" becomes "0.022". For
                        // null or "一", the plain length is written unconverted, for example "30".
                        case "O": cell.SetCellValue(gridItem.LengthWithoutWasher != "一" && gridItem.LengthWithoutWasher != null ? (Convert.ToDouble(gridItem.LengthWithoutWasher)/1000).ToString() : gridItem.Length.ToString()); break;
                        case "P": cell.SetCellValue(gridItem.HaflThreadLength); break;
                        case "Q": cell.SetCellValue(1); break;
                        case "R": cell.SetCellValue(0); break;
                    }
                }
                index++;
            }
            // FlDihPH is removed from every body name, and then the first body's ShowAll is called
            // with the CATIAShell item. Errors propagate.
            try
            {
                var part = doc.CatObject.Part;

                // 去掉Body名字中的FlDihPH
                for (int i = 1; i <= part.Bodies.Count; i++)
                {
                    if (part.Bodies.Item(i).Name.Contains("FlDihPH"))
                    {
                        part.Bodies.Item(i).Name = part.Bodies.Item(i).Name.Replace("FlDihPH", "");
                    }
                }
                doc.CatObject.Part.Bodies.Item(1).ShowAll(part.GetItem("CATIAShell"));
            }
            catch (Exception e)
            {
                throw e;
            }

            //将UK的属性清零
            var upsDiedai = doc.CatObject.Part.UserRefProperties;
            // Every user property is set to "0", including the ones created during this export.
            for (int i = 1; i <= upsDiedai.Count; i++)
            {
                upsDiedai.Item(i).ValuateFromString((0).ToString());
            }
            try
            {
                // Bodies are deleted only when the reference product's parent is a part document.
                // The dictionary is built before deleting, so deletions do not disturb the 1-based
                // indexes it was read with. Bodies starting with "Fasteners_" are deleted, except
                // the main body.
                if (doc.CatObject.Product.ReferenceProduct.Parent
                  is not MECMOD.PartDocument)
                {
                    //如果是零部件不清夸Body
                }
                else
                {
                    var part = doc.CatObject.Part;
                    var dic = Enumerable.Range(1, part.Bodies.Count)
                      .Select(x => part.Bodies.Item(x))
                      .ToDictionary(k => k.Name, v => v);
                    int i = 0;
                    foreach (var item in dic.Keys)
                    {
                        if (item.StartsWith("Fasteners_") && item != part.MainBody.Name)
                        {
                            dic[item].Delete();
                        }
                        i++;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            // Index 1 is removed four times; each removal shifts the later sheets down, so this
            // deletes the four sheets after the first. The template must have at least five
            // sheets, or this throws.
            workbook.RemoveSheetAt(1);
            workbook.RemoveSheetAt(1);
            workbook.RemoveSheetAt(1);
            workbook.RemoveSheetAt(1);

            // CreateNew throws if the file exists, which the numbering loop above avoids.
            using var fileStream = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write);
            workbook.Write(fileStream);
            fileStream.Close();
            MessageBox.Show(fileName + "导出Excel表成功");
        }

        /// <summary>
        /// Two-digit year with zero-padded month and day, then the hour and minute unpadded. For
        /// example, month 3 becomes "03", but hour 9 and minute 5 are appended as "9" and "5".
        /// </summary>
        private string GetFormatDate()
        {
            DateTime now = DateTime.Now;
            return now.Year.ToString().Substring(2) +
                (now.Month.ToString().Length == 1 ? ("0" + now.Month) : now.Month.ToString()) +
                (now.Day.ToString().Length == 1 ? ("0" + now.Day) : now.Day.ToString()) + now.Hour.ToString() + now.Minute.ToString();
        }

        /// <summary>
        /// Saves the current project when the view model's final action runs.
        /// </summary>
        public override void FinalAction()
        {
            SaveCurrentProject();
        }
        /// <summary>
        /// Looks the fastener up by file name. First throws when no entry in AllFastenersList has
        /// that name.
        /// </summary>
        private void SelectedFastenerChanged(string s)
        {
            var result = AllFastenersList.Where(x => x.FileName == s).First();
            //更新长度信息
            UpdateLengthListByFastenerInfo(result);
            //更新展示的fastenerInfo
            UpdateObjectStatus(result);
        }
        #endregion

    }
}
