/*
 * Code-behind for a window that handles its own title bar and buttons: pressing the left mouse
 * button on the title bar drags the window, and two buttons minimize and close it.
 */
using CatiaAider.Domain.Constant;
using CatiaAider.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CatiaAider.Modules.ToExcelModule.Views
{
    /// <summary>
    /// ExportBomView.xaml 的交互逻辑
    /// </summary>
    public partial class ExportBomView : Window
    {
        public ExportBomView()
        {
            InitializeComponent();
            // These handlers are attached after InitializeComponent, because the named elements
            // exist only once it has run.
            TitleBar.MouseLeftButtonDown += TitleBar_MouseLeftButtonDown;
            btnMinimize.Click += BtnMinimized_Click;
            btnClose.Click += BtnClose_Click;
        }

        void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left button stays down, and WPF allows it only
            // during a left-button press, which this handler is attached to.
            DragMove();
        }

        private void BtnMinimized_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Border_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
        }

        private void BomItemsListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private static void VisitElement(DependencyObject element)
        {
        }

        /// <summary>
        /// The walk starts at the element itself, so it is returned when it already is a T; the
        /// result is null when no ancestor matches or the element is null.
        /// </summary>
        private static T FindVisualParent<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null)
            {
                if (element is T correctlyTyped)
                {
                    return correctlyTyped;
                }
                element = VisualTreeHelper.GetParent(element);
            }

            return null;
        }
    }
}
