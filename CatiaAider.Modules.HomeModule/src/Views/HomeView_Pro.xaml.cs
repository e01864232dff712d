/*
 * Code-behind for a home view variant that receives a HomeViewModel in its constructor and loads
 * its XAML markup.
 */
using CatiaAider.Modules.HomeModule.ViewModels;
using Prism.Common;
using System.Windows.Controls;

namespace CatiaAider.Modules.HomeModule.Views
{
    /// <summary>
    /// HomeView_Pro.xaml 的交互逻辑
    /// </summary>
    public partial class HomeView_Pro : UserControl
    {
        public HomeView_Pro(HomeViewModel homeViewModel)
        {
            InitializeComponent();
        }
    }
}
