/*
 * A bindable view model whose FinalAction override only calls the base implementation.
 */
using System.Windows.Xaml.Mvvm;

namespace CatiaAider.Modules.DrawingModule.ViewModels
{
    public class AutoDimensionViewModel : MyBindableBase
    {
        #region 实现方法

        public override void FinalAction()
        {

            base.FinalAction();
        }

        #endregion
    }
}
