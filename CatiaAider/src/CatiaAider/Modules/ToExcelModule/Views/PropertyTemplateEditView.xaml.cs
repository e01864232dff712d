/*
 * Code-behind for a user control whose constructor only builds the control from its XAML through
 * InitializeComponent.
 */
using CatiaAider.Domain.Constant;
using CatiaAider.Modules.ToExcelModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CatiaAider.Modules.ToExcelModule.Views
{
	/// <summary>
	/// PropertyTemplateEditView.xaml 的交互逻辑
	/// </summary>
	public partial class PropertyTemplateEditView : UserControl
	{
		public PropertyTemplateEditView()
		{
			InitializeComponent();
		}
	}
}
