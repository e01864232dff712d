using CatiaAider.Modules.ToExcelModule.Models;
using CatiaAider.Modules.ToExcelModule.Services;
using CatiaInterop.Shared;
using Microsoft.Win32;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Xaml.Models.Demo;
using System.Windows.Xaml.Mvvm;

namespace CatiaAider.Modules.ToExcelModule.ViewModels;

/// <summary>
/// The BOM window: reads the product tree (or takes the one the property template page hands in), previews its
/// sheets and writes them to Excel through the writer picked.
/// </summary>
public class ExportBomViewModel : MyBindableBase
{
    private readonly ConfigService configService;

    public ExportBomViewModel(ConfigService configService)
    {
        this.configService = configService;
        ViewName = "ExportBomView";
        ReadBomCommand = new DelegateCommand(() => ExcuteAction(ReadBom));
        ExportCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(Export));
    }

    public DelegateCommand ReadBomCommand { get; }

    public DelegateCommand ExportCommand { get; }

    /// <summary>The tree the sheets are built from; its first node is the root.</summary>
    public ObservableCollection<ProductInfoExcelDTO> ProductInfoList { get; set; }

    /// <summary>The deepest layer the BOM sheet lists.</summary>
    public int MaxLayer { get; set; } = int.MaxValue;

    /// <summary>Which columns the sheets show (see BomTitleUtils.ParseTitleConfig); the sheets are rebuilt on a change.</summary>
    public string BomTitleConfig
    {
        get => configService.GetConfig(nameof(BomTitleConfig));
        set
        {
            configService.SaveConfig(new SysConfig { Key = nameof(BomTitleConfig), Value = value });
            RaisePropertyChanged();
            if (ProductInfoList?.Count > 0) BuildSheets();
        }
    }

    public List<string> WriterKinds => BomService.WriterKinds;

    public string WriterKind { get => GetProperty("Plain"); set => SetProperty(value); }

    public ObservableCollection<BomPreviewSheet> Sheets { get => GetProperty<ObservableCollection<BomPreviewSheet>>(); set => SetProperty(value); }

    public BomPreviewSheet SelectedSheet
    {
        get => GetProperty<BomPreviewSheet>();
        set
        {
            SetProperty(value);
            PreviewTable = value == null ? null : BomService.ToTable(value).DefaultView;
        }
    }

    public DataView PreviewTable { get => GetProperty<DataView>(); set => SetProperty(value); }

    /// <summary>Reads the tree of the active CATIA document and builds its sheets.</summary>
    public void ReadBom()
    {
        ProductInfoList = [BomService.ReadActiveDocument(CatiaApp.Application)];
        BuildSheets();
    }

    public void BuildSheets()
    {
        Sheets = new(BomService.BuildSheets(ProductInfoList[0], BomTitleConfig, MaxLayer));
        SelectedSheet = Sheets.FirstOrDefault();
    }

    private void Export()
    {
        if (Sheets == null) ReadBom();
        var dialog = new SaveFileDialog { Filter = "Excel|*.xlsx;*.xls", FileName = ProductInfoList[0].PartNumber + ".xlsx" };
        if (dialog.ShowDialog() == true) Export(dialog.FileName);
    }

    /// <summary>Writes the sheets as they are previewed to the file, through the writer picked.</summary>
    public void Export(string fileName) => BomService.CreateWriter(WriterKind, fileName, BomService.ToEntries(Sheets)).Save();
}
