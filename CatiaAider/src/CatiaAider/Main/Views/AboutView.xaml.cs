/*
 * Code-behind of the start page: two click handlers each build a new dialog view and show it with
 * ShowDialogView under a bilingual title.
 */
using System.Windows;
using System.Windows.Controls;
using CatiaAider.FluentAPI;
using CatiaAider.Modules.AboutModule.ViewModels.Dis;

namespace CatiaAider.Main.Views;

/// <summary>The start page: account and licence (AboutViewModel).</summary>
public partial class AboutView : UserControl
{
    public AboutView()
    {
        InitializeComponent();
    }

    private void OnAccount(object sender, RoutedEventArgs e) => new AccountDisView().ShowDialogView("账户 Account", null);

    private void OnAuthorizeDetails(object sender, RoutedEventArgs e) => new AboutDisView().ShowDialogView("授权 Licence", null);
}
