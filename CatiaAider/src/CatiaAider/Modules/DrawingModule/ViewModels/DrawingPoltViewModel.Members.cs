using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Xaml.ProgramConfig;
using CatiaAider.Extensions;
using CatiaAider.Modules.DrawingModule.Models;
using INFITF;

namespace CatiaAider.Modules.DrawingModule.ViewModels;

public partial class DrawingPoltViewModel
{
    /// <summary>The settings store ("ExportPdf": the workbook listing the files to plot, in column A from row 2).</summary>
    private IAppConfig App { get; }

    private Documents Documents => (Globals.Application ?? throw new InvalidOperationException("CATIA未连接")).Documents;

    /// <summary>The order machine's output folder on the user's desktop.</summary>
    private static string OrderDrawingFolder =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "订单机生成的工程图及pdf");

    /// <summary>Keeps Sort the 0-based place in the list: a new file goes last, a removed one closes its gap.</summary>
    private void KeepSortInOrder(object sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (PoltModel added in e.NewItems ?? Array.Empty<PoltModel>()) added.Sort = PoltDrawings.Count - 1;
        foreach (PoltModel removed in e.OldItems ?? Array.Empty<PoltModel>())
            foreach (var later in PoltDrawings.Where(p => p.Sort > removed.Sort)) later.Sort--;
    }

    private void ShowSubProgressBar(string title, object value)
    {
        SubProgressBarTitle = title;
        if (value is int step) SubProgressBarValue = step;
    }

    private void ShowMsg(string message) => MessageBox.Show(message);

    private bool IsTrue(string question) => MessageBox.Show(question, "提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes;

    private void when(bool condition, Action action)
    {
        if (condition) action();
    }

    /// <summary>The files picked, or the folder opened when "Open" is pressed without a file; null when cancelled.</summary>
    private List<string> DialogMulOpenPath(string title, string filter)
    {
        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            Title = title,
            Multiselect = true,
            Filter = $"{filter}|*.CATDrawing|*.*|*.*",
            CheckFileExists = false,
            ValidateNames = false,
            FileName = "选择文件夹",
        };
        if (dialog.ShowDialog() != true) return null;
        return dialog.FileNames.Select(f => File.Exists(f) ? f : Path.GetDirectoryName(f)).ToList();
    }
}
