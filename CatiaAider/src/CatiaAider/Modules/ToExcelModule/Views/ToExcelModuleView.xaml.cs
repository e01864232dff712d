/*
 * Code-behind for a view the module registers for navigation; the constructor only builds it from
 * XAML.
 */
using CatiaAider.Modules.ToExcelModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CatiaAider.Domain.Constant;

namespace CatiaAider.Modules.ToExcelModule.Views
{
	/// <summary>
	/// ToExcelModuleView.xaml 的交互逻辑
	/// </summary>
	public partial class ToExcelModuleView : UserControl
	{
		public ToExcelModuleView()
		{
			InitializeComponent();
		}
	}
}
