using Prism.Mvvm;

namespace CatiaAider.Modules.HomeModule.ViewModels;

/// <summary>The view model HomeView_Pro is made with; the page binds nothing.</summary>
public class HomeViewModel : BindableBase
{
}
