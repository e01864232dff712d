using System;
using System.Windows;
using System.Windows.Controls;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Base;

namespace CatiaAider.Tools
{
    /// <summary>The formats a part can be exported in; the names are what the user types.</summary>
    public enum FileFormat
    {
        model,
        jt,
        STEP,
        IGES
    }

    /// <summary>The export's shared state: the connected CATIA, the chosen format and the errors of the last export.</summary>
    public static class StaticSource
    {
        public static INFITF.Application CatiaApplication => CatiaApp.Application;

        public static INFITF.Document CatiaDocument => CatiaApplication?.ActiveDocument;

        public static FileFormat ExportFileFormat { get; set; } = FileFormat.STEP;

        public static string ErrorText { get; set; } = "";

        /// <summary>The file extension and the CATIA export format of a format.</summary>
        public static string GetExtension(FileFormat format) => format switch
        {
            FileFormat.model => "model",
            FileFormat.jt => "jt",
            FileFormat.STEP => "stp",
            _ => "igs"
        };
    }

    public static class DeveloperAPISource
    {
        public static void MessageBoxInfo(string message) => MessageBoxHelper.TipMessage(message);
    }

    /// <summary>Small dialogs: a message, and a prompt for one line of text.</summary>
    public static class AppartenanceWindow
    {
        /// <summary>Answers the prompts instead of a window when set (prompt, title → text; null is cancel).</summary>
        public static Func<string, string, string> Answer { get; set; }

        public static void ShowDialog(string message) => MessageBoxHelper.TipMessage(message);

        /// <summary>The text typed, or null when the window is closed without OK.</summary>
        public static string ShowDialog(string prompt, string title) => Answer != null ? Answer(prompt, title) : Prompt(prompt, title);

        private static string Prompt(string prompt, string title)
        {
            var input = new TextBox { Margin = new Thickness(0, 6, 0, 6) };
            var ok = new Button { Content = "确定", IsDefault = true, Width = 80, HorizontalAlignment = HorizontalAlignment.Right };
            var window = new Window
            {
                Title = title, Width = 320, SizeToContent = SizeToContent.Height, WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new StackPanel { Margin = new Thickness(10), Children = { new TextBlock { Text = prompt }, input, ok } }
            };
            ok.Click += (_, _) => window.DialogResult = true;
            return window.ShowDialog() == true ? input.Text : null;
        }
    }
}
