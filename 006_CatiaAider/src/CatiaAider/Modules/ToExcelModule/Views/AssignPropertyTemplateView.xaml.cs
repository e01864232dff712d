using CatiaAider.Domain.Constant;
using CatiaAider.Domain.Entities;
using CatiaAider.Domain.Enums;
using CatiaAider.Modules.ToExcelModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CatiaAider.Modules.ToExcelModule.Views
{
	/// <summary>
	/// AssignPropertyTemplateView.xaml 的交互逻辑
	/// </summary>
	public partial class AssignPropertyTemplateView : UserControl
	{
		public AssignPropertyTemplateView()
		{
			// InitializeComponent loads the XAML markup and must run before any named element is
			// touched.
			InitializeComponent();
		}
	}
}
