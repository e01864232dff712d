using System.Windows.Xaml.Mvvm;

namespace CatiaAider.Modules.CreateHolesModule.ViewModels
{
    /// <summary>
    /// Derives from MyBindableBase directly, not CreateHolesViewModelBase, and gives FinalAction no
    /// work.
    /// </summary>
    public class CreateHolesModuleViewModel : MyBindableBase
    {
        public override void FinalAction()
        {
        }
    }
}
