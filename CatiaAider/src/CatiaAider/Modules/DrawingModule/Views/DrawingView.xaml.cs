/*
 * Sets up the drawing page: three view models come from the container, one per tab, and the
 * settings tab shows the drawing view model's DrawSetting. The plot list is displayed live-sorted
 * by Sort, and the plot grid's buttons and the tree's selection are passed on to the view models'
 * commands.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CatiaAider.Modules.DrawingModule.Models;
using CatiaAider.Modules.DrawingModule.ViewModels;
using Prism.Ioc;

namespace CatiaAider.Modules.DrawingModule.Views;

/// <summary>The drawing page: drawing from the product tree, its settings, batch plotting and modifying drawings.</summary>
public partial class DrawingView : UserControl
{
    public DrawingView(IContainerProvider container)
    {
        InitializeComponent();
        var drawing = container.Resolve<DrawingViewModel>();
        DrawingTab.DataContext = drawing;
        SettingTab.DataContext = drawing.DrawSetting;
        var polt = container.Resolve<DrawingPoltViewModel>();
        // The plot list is filled from background tasks.
        BindingOperations.EnableCollectionSynchronization(polt.PoltDrawings, polt.PoltDrawings);
        PoltTab.DataContext = polt;
        // Live sorting on Sort re-sorts the rows whenever an item's Sort changes, as
        // KeepSortInOrder does on adds and removals; a sort description alone applies only when
        // the view refreshes.
        var shown = (ICollectionViewLiveShaping)CollectionViewSource.GetDefaultView(polt.PoltDrawings);
        ((ICollectionView)shown).SortDescriptions.Add(new SortDescription(nameof(PoltModel.Sort), ListSortDirection.Ascending));
        shown.LiveSortingProperties.Add(nameof(PoltModel.Sort));
        shown.IsLiveSorting = true;
        ModifyTab.DataContext = container.Resolve<ModifyDrawingViewModel>();
    }

    private DrawingPoltViewModel Polt => (DrawingPoltViewModel)PoltTab.DataContext;

    /// <summary>
    /// Copies the selected rows into a new collection on each read, so the command gets a snapshot.
    /// </summary>
    private ObservableCollection<PoltModel> SelectedDrawings => new(PoltGrid.SelectedItems.Cast<PoltModel>());

    private void ProductTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) =>
        ((DrawingViewModel)DrawingTab.DataContext).TreeViewSelectedItemChangedCommand.Execute(e.NewValue as ProductInfoDrawingDTO);

    private void UpSort_Click(object sender, RoutedEventArgs e)
    {
        // Nothing is sent when no row is selected.
        if (PoltGrid.SelectedItems.Count > 0) Polt.UpSortCommand.Execute(SelectedDrawings);
    }

    private void DownSort_Click(object sender, RoutedEventArgs e)
    {
        if (PoltGrid.SelectedItems.Count > 0) Polt.DownSortCommand.Execute(SelectedDrawings);
    }
}
