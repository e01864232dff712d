/*
 * Code-behind for the OthreRePartNumberView user control, which only loads its XAML;
 * RePartNumberModuleProfile registers it with the container and for navigation, along with
 * OthreRePartNumberViewModel.
 */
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
/// OthreRePartNumberView.xaml 的交互逻辑
/// </summary>
public partial class OthreRePartNumberView : UserControl
{
    public OthreRePartNumberView()
    {
        InitializeComponent();
    }
}
