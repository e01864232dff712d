using CatiaAider.Modules.HomeModule.Views;

namespace CatiaAider.Shared;

public static class HomeViewExtensions
{
    /// <summary>The centre of the home page's content, in the page's coordinates.</summary>
    public static (double, double) GetHomeContentCenter(this HomeView view) => (view.ActualWidth / 2, view.ActualHeight / 2);
}
