/*
 * Code-behind for a user control that hands itself to its view model and passes tree selection
 * changes on to it.
 */
using CatiaAider.Domain.Constant;
using CatiaAider.Modules.ToExcelModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Xaml.Models.Demo;

namespace CatiaAider.Modules.ToExcelModule.Views
{
	/// <summary>
	/// AssignPropertyTemplateView.xaml 的交互逻辑
	/// </summary>
	public partial class AssignPropertyTemplateView : UserControl
	{
		public AssignPropertyTemplateView()
		{
			InitializeComponent();
			// The view attaches itself each time the DataContext becomes an
			// AssignPropertyTemplateViewModel; any other or null context is ignored.
			DataContextChanged += (_, e) => (e.NewValue as AssignPropertyTemplateViewModel)?.AttachView(this);
		}

		/// <summary>
		/// The new selection goes on as a ProductInfoExcelDTO, or as null when it is another type;
		/// nothing runs without that view model.
		/// </summary>
		private void ProductTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) =>
			(DataContext as AssignPropertyTemplateViewModel)?.TreeViewSelectedItemChangedCommand.Execute(e.NewValue as ProductInfoExcelDTO);
	}
}
