/*
 * Builds a module's menu from a list of page titles and view names, and navigates a Prism region
 * to the chosen view. FinalAction has to run first, because it creates MenuBars and
 * NavigateCommand and then shows the first page. The derived bolt view model changes only the
 * region and the page list, so the same flow drives its four pages.
 */
using System.Windows.Xaml.Models;
using Prism.Commands;
using Prism.Regions;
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
        public ObservableCollection<MenuBar> MenuBars { get; set; }

        private readonly IRegionManager _regionManager;

        public HoleCheckModuleViewModel(IRegionManager regionManager) => _regionManager = regionManager;

        /// <summary>The region of the module view's content (its ContentControl).</summary>
        protected virtual string RegionName => "HoleCheckModuleRegion";

        /// <summary>The module's pages: menu title and view name.</summary>
        protected virtual (string Title, string View)[] Pages => new[] { ("孔检查", "HoleCheckView") };

        void Init_Navigate(MenuBar parameter)
        {
            // A missing parameter or an empty view name returns without navigating, so firing the
            // command with no item does nothing.
            if (string.IsNullOrEmpty(parameter?.NameSpace)) return;
            _regionManager.RequestNavigate(RegionName, parameter.NameSpace);
        }

        /// <summary>Builds the menu and shows the first page.</summary>
        public override void FinalAction()
        {
            CreateMenuBars();
            InitializeCommands();
            // This index needs Pages to have at least one entry, or it throws.
            Init_Navigate(MenuBars[0]);
        }

        void CreateMenuBars()
        {
            // A new collection replaces any earlier one, so calling FinalAction again rebuilds the
            // menu instead of adding duplicates.
            MenuBars = new ObservableCollection<MenuBar>();
            foreach (var (title, view) in Pages) MenuBars.Add(new MenuBar { Title = title, NameSpace = view });
        }

        void InitializeCommands()
        {
            NavigateCommand = new DelegateCommand<MenuBar>(Init_Navigate);
        }
    }

    /// <summary>The bolt module's top level: the same menu and routing, over the bolt pages.</summary>
    public class BoltInsertModuleViewModel : HoleCheckModuleViewModel
    {
        public BoltInsertModuleViewModel(IRegionManager regionManager) : base(regionManager)
        {
        }

        protected override string RegionName => "BoltInsertModuleRegion";

        /// <summary>
        /// These four pages become the menu in this order, and BoltInsertView opens first.
        /// </summary>
        protected override (string Title, string View)[] Pages => new[]
        {
            ("螺栓安装", "BoltInsertView"), ("安装设置", "BoltInsertSettingView"), ("标准库", "BoltInsertLibraryView"), ("紧固件统计", "BoltCountView")
        };
    }
}
