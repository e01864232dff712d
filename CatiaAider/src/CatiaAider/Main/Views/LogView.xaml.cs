using System.Windows;
using CatiaAider.Main.ViewModels;

namespace CatiaAider.Main.Views;

/// <summary>The log window: this run's entries, filtered by level.</summary>
public partial class LogView : Window
{
    public LogView()
    {
        InitializeComponent();
        DataContext = new LogViewModel();
    }
}
