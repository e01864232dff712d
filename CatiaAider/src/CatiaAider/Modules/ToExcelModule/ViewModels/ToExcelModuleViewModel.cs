using System.Collections.ObjectModel;
using System.Windows;

using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;

using System.Windows.Xaml.Models; // 菜单项
using System.Windows.Xaml.Mvvm;

namespace CatiaAider.Modules.ToExcelModule.ViewModels
{
    /// <summary>
    /// ToExcelModuleViewModel
    /// </summary>
    public class ToExcelModuleViewModel : MyBindableBase
    {
        /// <summary>
        /// 菜单条目——命令
        /// </summary>
        public DelegateCommand<MenuBar> NavigateCommand { get; private set; }

        /// <summary>
        /// 菜单条目——集合
        /// </summary>
        public ObservableCollection<MenuBar> MenuBars { get; set; } = [];

        /// <summary>
        /// 属性模板页（宿主页的主体）
        /// </summary>
        public AssignPropertyTemplateViewModel PropertyTemplate { get; private set; }

        /// <summary>
        /// 命令处理
        /// </summary>
        /// <param name="command"></param>
        void Navigate(MenuBar command)
        {
            // A null entry or one with an empty NameSpace is ignored.
            if (command == null || string.IsNullOrEmpty(command.NameSpace))
                return;

            // The entry names a window registered for navigation; it is shown, with its view model.
            if (Container.Resolve<object>(command.NameSpace) is Window window)
            {
                window.DataContext ??= Container.Resolve(ViewModelLocationProvider.GetViewModelType(window.GetType()));
                window.Show();
            }
        }

        /// <summary>
        /// 基类方法——最终构造函数
        /// </summary>
        public override void FinalAction()
        {
            // The menu has one entry; its NameSpace names the BOM export view.
            MenuBars = [
                new MenuBar{ Icon = null, Title = "BOM导出", NameSpace = "ExportBomView",
                    ToolTip = "导出模型BOM树并清单化，适用于装配体模型",
                },
                ];
            // NavigateCommand stays null until FinalAction runs, so it must be called before the
            // view uses the command.
            NavigateCommand = new DelegateCommand<MenuBar>(Navigate);
            PropertyTemplate = Container?.Resolve<AssignPropertyTemplateViewModel>();
        }
    }
}
