using System;
using System.Windows;
using CatiaAider.Domain.Common;
using CatiaAider.UserControls.Views;

namespace CatiaAider.ControlLibraryWpf.Dialogs
{
    /// <summary>
    /// The colour dialog the colour page asks for: the user controls' ColorInputDialogView, whose one text box
    /// holds the colours as "#RRGGBB" or "#RRGGBB #RRGGBB" (positive, then reverse direction).
    /// </summary>
    public class ColorInputDialog
    {
        public Window Owner { get; set; }

        /// <summary>
        /// Kept for the callers; the view's OK button sets DialogResult, which only a dialog has, so the
        /// dialog is always shown modal.
        /// </summary>
        public bool ModalMode { get; set; } = true;

        public MyColorDialogResult Initial { get; set; }

        /// <summary>The colours entered, once the dialog has returned true.</summary>
        public MyColorDialogResult Result { get; private set; }

        /// <summary>What the text box shows and takes.</summary>
        public string Text { get; set; }

        public bool? ShowDialog()
        {
            Text = ToText(Initial);
            var view = new ColorInputDialogView { Owner = Owner, DataContext = this, Title = "颜色" };
            var answer = view.ShowDialog();
            if (answer == true) Result = Parse(Text, Initial);
            return answer;
        }

        private static string ToText(MyColorDialogResult colors) =>
            colors == null ? "" : string.IsNullOrEmpty(colors.ReverseHex) ? colors.PositiveHex : $"{colors.PositiveHex} {colors.ReverseHex}";

        /// <summary>The colours typed; a colour left out keeps the initial one.</summary>
        private static MyColorDialogResult Parse(string text, MyColorDialogResult initial)
        {
            var parts = (text ?? "").Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            return new MyColorDialogResult
            {
                PositiveHex = parts.Length > 0 ? parts[0] : initial?.PositiveHex,
                ReverseHex = parts.Length > 1 ? parts[1] : initial?.ReverseHex
            };
        }
    }
}
