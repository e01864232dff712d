using CatiaAider.Modules.RePartNumberModule.Exceptions;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Xaml.Extensions;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Models;

namespace CatiaAider.Modules.RePartNumberModule.ViewModels
{
    /// <summary>
    /// Hosts the tool menu. Picking an entry only changes the shown title.
    /// </summary>
    public class RePartNumberModuleViewModel: MyBindableBase
    {
        public DelegateCommand<MenuBar> NavigateCommand { get; private set; }
        public ObservableCollection<MenuBar> MenuBars { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Navigate(MenuBar obj)
        {
            // obj must not be null. Only its Title is copied to the model.
            model.Title = obj.Title;
            
        }


        #region 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FinalAction()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeContainerProvider()
        {
            // Keeps the container in _containerProvider for later resolves.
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
