/*
 * Builds the modelling-help page, giving the plan tab and the import tab each a view model
 * resolved from the container.
 */
using System.Windows.Controls;
using CatiaAider.Modules.ModelingHelpModule.ViewModels;
using Prism.Ioc;

namespace CatiaAider.Modules.ModelingHelpModule.Views;

/// <summary>The modelling-help page: its tabs, each with its own view model from the container.</summary>
public partial class ModelingHelpView : UserControl
{
    public ModelingHelpView(IContainerProvider container)
    {
        InitializeComponent();
        PlanTab.DataContext = container.Resolve<PlanDesignViewModel>();
        ImportTab.DataContext = container.Resolve<ImportUserStandardComponentViewModel>();
    }

    /// <summary>
    /// Passes the standard list's selected item, null when nothing is selected, to the import tab's
    /// view model.
    /// </summary>
    private void StdList_SelectionChanged(object sender, SelectionChangedEventArgs e) =>
        ((ImportUserStandardComponentViewModel)ImportTab.DataContext).STDListSelectionChangedCommand.Execute(StdList.SelectedItem);
}
