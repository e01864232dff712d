using System;
using System.Collections.Generic;
using System.Globalization;
using CatiaAider.Modules.ModelingHelpModule.Models;
using CatiaInterop.Shared.Interfaces;
using KnowledgewareTypeLib;
using Microsoft.VisualBasic;
using MiniExcelLibs;
using Prism.Commands;
using ProductStructureTypeLib;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Media.Imaging;
using System.Windows.Xaml.Mvvm;
using Vanara.PInvoke;
using static Vanara.PInvoke.User32;
using User32 = Vanara.PInvoke.User32;
using STANDARD_COMPONENTS = System.Collections.Generic.Dictionary<string, string>;

using Path = System.IO.Path;

namespace CatiaAider.Modules.ModelingHelpModule.ViewModels
{
    /// <summary>
    /// View model for importing user standard components from a spreadsheet into a product. It
    /// holds insertion options, offsets, spacing steps, eight parameter name and value slots, and
    /// the component list.
    /// </summary>
    public class ImportUserStandardComponentViewModel : MyBindableBase
    {
        private readonly ICatia _catia;

        public ImportUserStandardComponentViewModel(ICatia catia)
        {
            _catia = catia;
            ViewName = "ModelingHelpView";
        }

        #region Commands

        /// <summary>
        /// Returns the DelegateCommand`1.
        /// </summary>
        public DelegateCommand<object> InsertPlanBlockCommand { get; set; }

        /// <summary>
        /// Returns the DelegateCommand`1.
        /// </summary>
        public DelegateCommand<object> STDListSelectionChangedCommand { get; set; }

        /// <summary>
        /// Returns the DelegateCommand`1.
        /// </summary>
        public DelegateCommand<object> EnsureCommand { get; set; }

        /// <summary>
        /// Returns the DelegateCommand.
        /// </summary>
        public DelegateCommand SelectUserExcelFileCommand { get; set; }

        /// <summary>
        /// Returns the DelegateCommand.
        /// </summary>
        public DelegateCommand ReadExcelFileCommand { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the Boolean.
        /// </summary>
        public bool IsSelectInsertPoint { get; set; } = true;

        /// <summary>
        /// Returns the Product.
        /// </summary>
        public Product CurrentInsertedProduct { get; set; }
        /// <summary>
        /// File.Exists returns false rather than throwing for a null, empty or malformed path.
        /// </summary>
        bool IsPartFileExisting(UserStdComponent component) => File.Exists(component.PartPath);

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string UserComponentsInformationExcelFilePath { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string StringOfPartNumberToSkip_BreakLink { get; set; }

        /// <summary>
        /// Returns the Boolean.
        /// </summary>
        public bool IsUseSkipChars_BreakLink { get; set; } = true;

        /// <summary>
        /// Returns the Boolean.
        /// </summary>
        public bool IsBreakMatchedProductNodeOnly { get; set; } = true;
        /// <summary>
        /// Copies the dictionary keys, in enumeration order, into ParameterName1 through
        /// ParameterName8; the slots past the last key are cleared. Any exception is swallowed, so a
        /// failure leaves some names updated and others not.
        /// </summary>
        void UpdateParameterNames()
        {
            try
            {
                {
                    int i = 1;
                    foreach (var vp in UserPartParametersDictionary.Concat(new KeyValuePair<string, double>[8]))
                    {
                        switch (i)
                        {
                            case 1:
                                ParameterName1 = vp.Key;
                                break;
                            case 2:
                                ParameterName2 = vp.Key;
                                break;
                            case 3:
                                ParameterName3 = vp.Key;
                                break;
                            case 4:
                                ParameterName4 = vp.Key;
                                break;
                            case 5:
                                ParameterName5 = vp.Key;
                                break;
                            case 6:
                                ParameterName6 = vp.Key;
                                break;
                            case 7:
                                ParameterName7 = vp.Key;
                                break;
                            case 8:
                                ParameterName8 = vp.Key;
                                break;
                            // Entries after the eighth have no name slot and are ignored.
                            default:
                                break;
                        }
                        i++;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Numeric parameters of the component shown, by name; the eight slots show the first eight.
        /// </summary>
        public Dictionary<string, double> UserPartParametersDictionary { get; set; } = new();

        public string ParameterName1 { get; set; }
        public string ParameterName2 { get; set; }
        public string ParameterName3 { get; set; }
        public string ParameterName4 { get; set; }
        public string ParameterName5 { get; set; }
        public string ParameterName6 { get; set; }
        public string ParameterName7 { get; set; }
        public string ParameterName8 { get; set; }

        /// <summary>
        /// Returns the Int32.
        /// </summary>
        public int MoveX { get; set; }

        /// <summary>
        /// Returns the Int32.
        /// </summary>
        public int MoveY { get; set; }

        /// <summary>
        /// Returns the Int32.
        /// </summary>
        public int MoveZ { get; set; }

        /// <summary>
        /// Returns the Double.
        /// </summary>
        public double ParameterValue1 { get; set; }

        /// <summary>
        /// Returns the Double.
        /// </summary>
        public double ParameterValue2 { get; set; }

        /// <summary>
        /// Returns the Double.
        /// </summary>
        public double ParameterValue3 { get; set; }

        /// <summary>
        /// Returns the Double.
        /// </summary>
        public double ParameterValue4 { get; set; }

        /// <summary>
        /// Returns the Double.
        /// </summary>
        public double ParameterValue5 { get; set; }

        /// <summary>
        /// Returns the Double.
        /// </summary>
        public double ParameterValue6 { get; set; }

        /// <summary>
        /// Returns the Double.
        /// </summary>
        public double ParameterValue7 { get; set; }

        /// <summary>
        /// Returns the Double.
        /// </summary>
        public double ParameterValue8 { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string ParameterValueVisibility1 { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string ParameterValueVisibility2 { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string ParameterValueVisibility3 { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string ParameterValueVisibility4 { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string ParameterValueVisibility5 { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string ParameterValueVisibility6 { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string ParameterValueVisibility7 { get; set; }

        /// <summary>
        /// Returns the String.
        /// </summary>
        public string ParameterValueVisibility8 { get; set; }

        #region New

        /// <summary>
        /// 增减间距
        /// </summary>
        public int DimStep { get; set; } = 0;
        public ObservableCollection<int> DimSteps { get; set; }
        public string ShimSpace { get; set; } = "空间预留";

        public string Title { get; set; } = "导入标准件";

        /// <summary>
        /// Returns the BitmapImage.
        /// </summary>
        public BitmapImage PartImage { get; set; }
        /// <summary>
        /// Returns the ObservableCollection`1.
        /// </summary>
        public ObservableCollection<UserStdComponent> STDComponents { get; set; }

        /// <summary>
        /// Returns the Int32.
        /// </summary>
        public int PositionIndex { get; set; } = 1;


        /// <summary>
        /// 插入位置
        /// </summary>
        public bool IsNewFrom { get; set; } = true;

        #endregion

        #endregion
        #region Methods

        /// <summary>
        /// Merges the product's numeric user parameters into UserPartParametersDictionary. Existing
        /// keys are overwritten, and new keys are added only when their value is numeric. The name
        /// labels are then refreshed.
        /// </summary>
        void ReadUserParameters(Product rootProduct)
        {
            // A real parameter (a length "40mm" too) gives its number; any other its text parsed.
            static bool number(Parameter p, out double value)
            {
                value = (p as RealParam)?.Value ?? 0;
                return p is RealParam || double.TryParse(p.ValueAsString(), out value);
            }

            void handleProduct(Product product, bool isTopLevel)
            {
                // 遍历产品的参数
                foreach (Parameter param in product.UserRefProperties)
                {
                    // Parameters with a null or empty name are skipped because they cannot act as
                    // dictionary keys.
                    if (!string.IsNullOrEmpty(param.Name))
                    {
                        //产品参数
                        if (UserPartParametersDictionary.Any(p => p.Key == param.Name))
                        {
                            // 如果参数存在于字典中，更新字典    

                            var valueopt = product.UserRefProperties.Item(param.Name);
                            // The value is looked up again by name. A missing entry is treated the
                            // same as an unparsable one and stored as 0.
                            if (valueopt != null)
                            {
                                double value;
                                if (number(valueopt, out value))
                                {
                                    UserPartParametersDictionary[param.Name] = value;
                                }
                                else
                                {
                                    // A key that is already known but now has a non-numeric value
                                    // is reset to 0. This keeps a stale number from an earlier
                                    // read from surviving.
                                    UserPartParametersDictionary[param.Name] = 0;
                                }
                            }
                            else
                            {
                                UserPartParametersDictionary[param.Name] = 0;
                            }
                        }
                        else
                        {
                            // A parameter seen for the first time is added only if it is a number
                            // (a real parameter's value, else its text parsed in the current
                            // culture). A value of "abc" is never added.
                            double value;
                            // 如果字典中没有，添加到字典
                            if (number(param, out value))
                            {
                                UserPartParametersDictionary[param.Name] = value;
                            }

                        }
                    }
                }

            }

            // Only the root product's own user properties are read. Child products are not
            // visited.
            handleProduct(rootProduct, true);

            // Runs after the merge so the name labels reflect any keys added in this pass.
            UpdateParameterNames();
        }
        /// <summary>
        /// Always returns true, so any command built with this predicate stays enabled.
        /// </summary>
        static bool CanExecute(object parameter) => true;
        /// <summary>
        /// Each call flips both shared static flags instead of setting them. A second call restores
        /// their earlier state, so calls must stay paired with the matching toggle elsewhere.
        /// </summary>
        public override void FinalAction()
        {
            ScreenClipping.ExitSystemShortcutLaunch
              = !ScreenClipping.ExitSystemShortcutLaunch;
            KeyboardMouseOperations.Isblockdetector
              = !KeyboardMouseOperations.Isblockdetector;

            SelectUserExcelFileCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(SelectUserExcelFile));
            ReadExcelFileCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(ReadExcelFile));
            STDListSelectionChangedCommand = new DelegateCommand<object>(item => ExcuteActionWithoutCATIA(() => ShowComponent(item as UserStdComponent)), CanExecute);
            InsertPlanBlockCommand = new DelegateCommand<object>(item => ExcuteAction(() => InsertComponent(item as UserStdComponent)), CanExecute);
            EnsureCommand = new DelegateCommand<object>(_ => ExcuteAction(ApplyParameters), CanExecute);
        }

        private void SelectUserExcelFile()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" };
            if (dialog.ShowDialog() != true) return;
            UserComponentsInformationExcelFilePath = dialog.FileName;
            RaisePropertyChanged(nameof(UserComponentsInformationExcelFilePath));
        }

        /// <summary>
        /// The workbook's first sheet, one component a row, under a header row: STDComponentName,
        /// STDType, PartPath, PartImage (files relative to the workbook), IsBreakLink; every other
        /// column is a parameter of the component.
        /// </summary>
        private void ReadExcelFile()
        {
            string[] columns = [nameof(UserStdComponent.STDComponentName), nameof(UserStdComponent.STDType), nameof(UserStdComponent.PartPath),
                nameof(UserStdComponent.PartImage), nameof(UserStdComponent.IsBreakLink)];
            var folder = Path.GetDirectoryName(Path.GetFullPath(UserComponentsInformationExcelFilePath));
            var components = new ObservableCollection<UserStdComponent>();
            foreach (IDictionary<string, object> row in MiniExcel.Query(UserComponentsInformationExcelFilePath, useHeaderRow: true))
            {
                string text(string column) => row.TryGetValue(column, out var v) ? Convert.ToString(v, CultureInfo.InvariantCulture)?.Trim() ?? "" : "";
                if (text(columns[0]) == "") continue;
                var component = new UserStdComponent
                {
                    STDComponentName = text(columns[0]),
                    STDType = text(columns[1]),
                    PartPath = Path.Combine(folder, text(columns[2])),
                    IsBreakLink = text(columns[4]).Equals("true", StringComparison.OrdinalIgnoreCase),
                    Properties = row.Where(c => !columns.Contains(c.Key) && c.Value != null)
                        .ToDictionary(c => c.Key, c => Convert.ToString(c.Value, CultureInfo.InvariantCulture)),
                };
                if (text(columns[3]) != "") LoadImage(component, Path.Combine(folder, text(columns[3])));
                components.Add(component);
            }
            STDComponents = components;
            RaisePropertyChanged(nameof(STDComponents));
        }

        // Apart, so that reading a workbook without pictures loads no WPF type.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void LoadImage(UserStdComponent component, string path) =>
            component.PartImage = File.Exists(path) ? new BitmapImage(new Uri(path)) : null;

        /// <summary>The component's numeric parameters in the slots (the view shows its picture).</summary>
        private void ShowComponent(UserStdComponent component)
        {
            if (component == null) return;
            UserPartParametersDictionary = component.Properties
                .Where(p => double.TryParse(p.Value, out _))
                .ToDictionary(p => p.Key, p => double.Parse(p.Value));
            UpdateParameterNames();
            ShowParameterValues();
        }

        /// <summary>
        /// Inserts the component's part file under the selected product (else the root product) and
        /// gives the new instance the component's parameters, then the values of the slots.
        /// </summary>
        private void InsertComponent(UserStdComponent component)
        {
            if (component == null) throw new InvalidOperationException("Select a component.");
            if (!IsPartFileExisting(component)) throw new FileNotFoundException("The component's part file does not exist.", component.PartPath);
            var document = _catia.App?.ActiveDocument ?? throw new InvalidOperationException("CATIA has no active document.");
            var father = document.Selection.Count > 0 && document.Selection.Item(1).Value is Product selected
                ? selected
                : (document as ProductDocument)?.Product ?? throw new InvalidOperationException("Select a product.");

            var product = father.Products.AddExternalComponent(_catia.App.Documents.Read(component.PartPath));
            foreach (var parameter in component.Properties)
                SetParameter(product, parameter.Key, parameter.Value);
            CurrentInsertedProduct = product;
            ApplyParameters();
        }

        /// <summary>Writes the slots' values into the inserted product, then reads its parameters back.</summary>
        private void ApplyParameters()
        {
            var product = CurrentInsertedProduct ?? throw new InvalidOperationException("Insert a component first.");
            (string Name, double Value)[] slots = [(ParameterName1, ParameterValue1), (ParameterName2, ParameterValue2),
                (ParameterName3, ParameterValue3), (ParameterName4, ParameterValue4), (ParameterName5, ParameterValue5),
                (ParameterName6, ParameterValue6), (ParameterName7, ParameterValue7), (ParameterName8, ParameterValue8)];
            foreach (var slot in slots.Where(s => s.Name != null && UserPartParametersDictionary.ContainsKey(s.Name)))
                SetParameter(product, slot.Name, slot.Value.ToString(CultureInfo.InvariantCulture));
            product.Update();
            ReadUserParameters(product);
            ShowParameterValues();
        }

        private static void SetParameter(Product product, string name, string value)
        {
            var parameter = product.UserRefProperties.Cast<Parameter>().FirstOrDefault(p => p.Name == name || p.Name.EndsWith("\\" + name));
            if (parameter != null) parameter.ValuateFromString(value);
            else product.UserRefProperties.CreateString(name, value);
        }

        /// <summary>Each slot's value from the dictionary, by the slot's name; then the view is refreshed.</summary>
        private void ShowParameterValues()
        {
            double valueOf(string name) => name != null && UserPartParametersDictionary.TryGetValue(name, out var value) ? value : 0;
            ParameterValue1 = valueOf(ParameterName1);
            ParameterValue2 = valueOf(ParameterName2);
            ParameterValue3 = valueOf(ParameterName3);
            ParameterValue4 = valueOf(ParameterName4);
            ParameterValue5 = valueOf(ParameterName5);
            ParameterValue6 = valueOf(ParameterName6);
            ParameterValue7 = valueOf(ParameterName7);
            ParameterValue8 = valueOf(ParameterName8);
            RaisePropertyChanged(string.Empty);
        }

        #endregion
    }
}
