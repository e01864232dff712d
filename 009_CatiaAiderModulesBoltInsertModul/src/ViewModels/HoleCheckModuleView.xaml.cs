using System.Windows.Xaml.AttachedProtertys;
using System.Windows.Xaml.Helpers;
using System.Windows.Xaml.Models;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows.Xaml.Mvvm;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels
{
    /// <summary>
    /// 基孔模块的顶层Vmodel,只是路由切换视图
    /// </summary>
    public class HoleCheckModuleViewModel : MyBindableBase
    {
        public DelegateCommand<MenuBar> NavigateCommand { get; private set; }
        /// <summary>
        /// NavigateCommand receives the chosen MenuBar as its parameter, one entry of MenuBars, the
        /// list the view binds to.
        /// </summary>
        public ObservableCollection<MenuBar> MenuBars { get; set; }



        void Init_Navigate(MenuBar parameter)
        {

        }

        public override void FinalAction()
        {

            
        }

        void CreateMenuBars()
        {


        }

        void InitializeCommands()
        {

        }
    }
}
