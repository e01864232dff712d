using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.ViewModels
{
    /// <summary>
    /// The preview's view of the board: board coordinates (U right, V up) to screen pixels, with
    /// zoom about a point and pan. Transform follows every change, for the view to bind.
    /// </summary>
    public sealed class BaseGridPreviewViewport : INotifyPropertyChanged
    {
        private Matrix _matrix = Matrix.Identity;
        private double _fitScale = 1;

        public event PropertyChangedEventHandler? PropertyChanged;

        public MatrixTransform Transform => new MatrixTransform(_matrix);

        /// <summary>
        /// Zoom relative to the last fit: 1 right after Fit.
        /// </summary>
        public double Scale => _matrix.M11 / _fitScale;

        public void ZoomAt(Point anchor, double factor)
        {
            _matrix.ScaleAt(factor, factor, anchor.X, anchor.Y);
            Changed();
        }

        public void Pan(Vector delta)
        {
            _matrix.Translate(delta.X, delta.Y);
            Changed();
        }

        /// <summary>
        /// The current board-to-screen matrix (the board is drawn through it).
        /// </summary>
        public Matrix GetScreenMatrix(GridRect board) => _matrix;

        /// <summary>
        /// Shows the whole rectangle centred in a width x height view, with a twentieth of margin.
        /// </summary>
        public void Fit(GridRect rect, double width, double height)
        {
            var scale = 0.9 * Math.Min(width / Math.Max(rect.Width, 1e-9), height / Math.Max(rect.Height, 1e-9));
            _matrix = new Matrix(scale, 0, 0, -scale,
                width / 2 - scale * (rect.MinU + rect.MaxU) / 2,
                height / 2 + scale * (rect.MinV + rect.MaxV) / 2);
            _fitScale = scale;
            Changed();
        }

        private void Changed()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Transform)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Scale)));
        }
    }

    public static class BaseGridPreviewExtensions
    {
        public static Geometry ToRectangleGeometry(this GridRect rect) =>
            new RectangleGeometry(new Rect(rect.MinU, rect.MinV, Math.Max(rect.Width, 0), Math.Max(rect.Height, 0)));

        /// <summary>
        /// Puts the visuals in place of those of their sort: keyed ones (focus outlines) replace the
        /// keyed ones, the board's own (no key) replace the board's, so the board stays under a
        /// focus outline.
        /// </summary>
        public static void ApplyFrom(this System.Collections.ObjectModel.ObservableCollection<BaseGridPreviewVisual> target, IEnumerable<BaseGridPreviewVisual> visuals)
        {
            var list = visuals.ToList();
            var keyed = list.Count == 0 || list[0].Key != null;
            foreach (var old in target.Where(v => (v.Key != null) == keyed).ToList())
                target.Remove(old);
            foreach (var visual in list)
                target.Add(visual);
        }
    }
}
