/*
 * Loads the XAML of the module's host control and does nothing else; RePartNumberModuleProfile
 * registers it with the container and for navigation, with RePartNumberModuleViewModel registered
 * beside it.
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
/// RePartNumberModuleView.xaml 的交互逻辑
/// </summary>
public partial class RePartNumberModuleView : UserControl
{
    public RePartNumberModuleView()
    {
        InitializeComponent();
    }
}
