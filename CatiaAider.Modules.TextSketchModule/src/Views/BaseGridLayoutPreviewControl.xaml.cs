/*
 * Turns size and mouse events on the preview board into view model calls: a size change stores the
 * new size and refocuses the conflict view, the wheel zooms about the pointer, a left-button drag
 * pans, and a double click refits the whole board.
 */
using CatiaAider.Modules.TextSketchModule.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace CatiaAider.Modules.TextSketchModule.Views
{
    public partial class BaseGridLayoutPreviewControl
    {
        private bool _isDragging;
        private Point _lastMousePoint;

        public BaseGridLayoutPreviewControl()
        {
            InitializeComponent();
        }

        private BaseGridPreviewViewModel? ViewModel => DataContext as BaseGridPreviewViewModel;

        private void OnViewportSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ViewModel?.SetViewportSize(e.NewSize.Width, e.NewSize.Height);
            // Runs after the size is stored, so the fit uses the new size; every resize refits the
            // view around the conflict.
            ViewModel?.FocusConflict();
        }
#pragma warning disable IDE0060
        private void OnBoardMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (ViewModel is null)
                return;

            const double BASE_FACTOR = 1.18;
            var factor = 1.12;
            // A positive delta zooms by 1.18 and a negative one by 1/1.18, about 0.847, so one
            // step in and one step out cancel.
            if (e.Delta > 0)
                factor = BASE_FACTOR;
            else if (e.Delta < 0)
                factor = 1 / BASE_FACTOR;

            var anchor = e.GetPosition(this);
            ViewModel.ZoomAt(anchor, factor);
            e.Handled = true;
        }

        private void OnBoardMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDragging = true;
            _lastMousePoint = e.GetPosition(this);
            Cursor = Cursors.Hand;
            // Capturing the mouse keeps move and release events arriving even if the pointer
            // leaves the control mid-drag.
            CaptureMouse();
            e.Handled = true;
        }

        private void OnBoardMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isDragging || ViewModel is null)
                return;

            var point = e.GetPosition(this);
            // The delta is in control coordinates since the last event; the stored point is
            // updated so each move pans only by its increment.
            var delta = point - _lastMousePoint;
            ViewModel.Pan(new Vector(delta.X, delta.Y));
            _lastMousePoint = point;
            e.Handled = true;
        }

        private void OnBoardMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isDragging)
                return;

            _isDragging = false;
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
            e.Handled = true;
        }

        private void OnBoardMouseDoubleClick(object sender, MouseEventArgs e)
        {
            ViewModel?.FitBoard();
            e.Handled = true;
        }
#pragma warning restore IDE0060
    }
}
