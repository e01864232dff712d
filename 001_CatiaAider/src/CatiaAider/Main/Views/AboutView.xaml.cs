using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.Main.Views;

/// <summary>The start page: account and licence (AboutViewModel).</summary>
public partial class AboutView : UserControl
{
    public AboutView()
    {
        InitializeComponent();
    }

    private void OnAccount(object sender, RoutedEventArgs e)
    {
    }

    private void OnAuthorizeDetails(object sender, RoutedEventArgs e)
    {
    }
}
