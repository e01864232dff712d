/*
 * Code-behind for the renumbering page: besides loading its XAML, it passes the tree view's
 * selection to RePartNumberViewModel by hand.
 */
using Prism.Regions;
using System.Windows.Xaml.Models.Demo;
using CatiaAider.Modules.RePartNumberModule.ViewModels;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Automation;
using System.Windows.Shell;


namespace CatiaAider.Modules.RePartNumberModule.Views;

/// <summary>
/// RePartNumberView.xaml 的交互逻辑
/// </summary>
public partial class RePartNumberView : UserControl
{
    public RePartNumberView()
    {
        InitializeComponent();
    }

    /// <summary>The tree's selection becomes the view model's selected nodes and goes to its TreeViewSelectedItemChangedCommand.</summary>
    private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        // Nothing happens when the DataContext is not a RePartNumberViewModel or the new selection
        // is not a ProductInfoRePartNumberDTO, for example when the selection is cleared and
        // NewValue is null.
        if (DataContext is not RePartNumberViewModel viewModel || e.NewValue is not ProductInfoRePartNumberDTO node) return;
        // A new one-item collection replaces the old one before the command runs, so the command
        // sees exactly this node as the selection.
        viewModel.SelectedTreeNodes = new System.Collections.ObjectModel.ObservableCollection<ProductInfoRePartNumberDTO> { node };
        viewModel.TreeViewSelectedItemChangedCommand.Execute(node);
    }
}
