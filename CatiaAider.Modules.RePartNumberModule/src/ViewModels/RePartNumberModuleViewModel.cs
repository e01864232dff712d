/*
 * Builds a three-entry tool menu and navigates the module's region to the view named by the picked
 * entry. FinalAction must run first: it stores the DI container, fills MenuBars and creates
 * NavigateCommand. Navigate then copies the entry's title into model and requests navigation.
 */
using CatiaAider.Modules.RePartNumberModule.Exceptions;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Xaml.Extensions;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Models;

namespace CatiaAider.Modules.RePartNumberModule.ViewModels
{
    /// <summary>
    /// Hosts the tool menu. Picking an entry shows its tool in the module's region and its title.
    /// </summary>
    public class RePartNumberModuleViewModel: MyBindableBase
    {
        public DelegateCommand<MenuBar> NavigateCommand { get; private set; }
        public ObservableCollection<MenuBar> MenuBars { get; set; }

        /// <summary>The region inside the module's view that shows the picked tool.</summary>
        public const string RegionName = "RePartNumberRegion";

        /// <summary>The picked entry's title, as shown.</summary>
        public MenuBar model { get; } = new MenuBar();

        /// <summary>
        /// Set from Container in FinalAction; Navigate resolves the region manager through it on
        /// each call.
        /// </summary>
        private IContainerProvider _containerProvider;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Navigate(MenuBar obj)
        {
            // The same model object keeps its identity and only Title changes. The change
            // notification for model that follows tells bindings on model to refresh.
            model.Title = obj.Title;
            RaisePropertyChanged(nameof(model));
            // obj.NameSpace serves as the target view name, so the second entry navigates to
            // OthreRePartNumberView.
            _containerProvider.Resolve<IRegionManager>().RequestNavigate(RegionName, obj.NameSpace);
        }


        #region 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FinalAction()
        {
            // Runs before InitializeCommands, so the provider is set before NavigateCommand can
            // reach Navigate.
            InitializeContainerProvider();
            MenuBars = new ObservableCollection<MenuBar>
            {
                new MenuBar { Title = "零件重编号", NameSpace = "RePartNumberView" },
                new MenuBar { Title = "其他工具", NameSpace = "OthreRePartNumberView" },
                new MenuBar { Title = "装配排序", NameSpace = "ReSortView" },
            };
            InitializeCommands();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeContainerProvider()
        {
            _containerProvider = Container;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeCommands()
        {

            NavigateCommand = new DelegateCommand<MenuBar>(Navigate);
        }

        #endregion
    }
}
