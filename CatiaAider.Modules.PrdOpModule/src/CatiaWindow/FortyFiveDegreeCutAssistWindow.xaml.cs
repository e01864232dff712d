/*
 * Provides a CATIA helper window for a 45° cut. Each pick button stores one selected edge in the
 * slot named by its Tag. The cut button hands all three edges to FortyFiveDegreeCut.Cut on the
 * active part and reports the outcome in StatusText. The reverse subclass only sets the flag that
 * chooses the other diagonal.
 */
using System.Windows;
using System.Windows.Controls;
using CatiaAider.Modules.PrdOpModule.Services;
using CatiaInterop.Shared.Connection;
using CatiaInterop.Shared.Models;
using MECMOD;

namespace CatiaAider.Modules.PrdOpModule.CatiaWindow
{
    /// <summary>
    /// 45度切开助手: picks the three edges in CATIA, one per button, then cuts the active part.
    /// </summary>
    public partial class FortyFiveDegreeCutAssistWindow : Window
    {
        private readonly bool _reverse;
        /// <summary>
        /// The three slots correspond to edges 1 to 3, and picking again overwrites a slot.
        /// </summary>
        private readonly PartEdgeModel[] _edges = { new(), new(), new() };

        public FortyFiveDegreeCutAssistWindow() : this(false)
        {
        }

        protected FortyFiveDegreeCutAssistWindow(bool reverse)
        {
            InitializeComponent();
            _reverse = reverse;
            if (reverse) Title = "45°反切";
        }

        private void PickEdge_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var selection = Catia.Instance.App?.ActiveDocument?.Selection;
            if (selection == null) { StatusText.Text = "未连接CATIA或没有打开的文档"; return; }
            // If the user cancels or the pick fails, the method returns silently and leaves the
            // slot as it was.
            if (selection.SelectElement2(new object[] { "Edge" }, "选择边", false) != "Normal") return;
            // Each button's Tag must be the string "0", "1" or "2".
            var edge = _edges[int.Parse((string)button.Tag)];
            edge.SelectedEdge = selection.Item(1);
            StatusText.Text = $"边长 {edge.Length:0.##}";
        }

        private void Cut_Click(object sender, RoutedEventArgs e)
        {
            if (Catia.Instance.App?.ActiveDocument is not PartDocument document) { StatusText.Text = "请在零件文档中使用"; return; }
            var error = FortyFiveDegreeCut.Cut(document.Part, _edges[0], _edges[1], _edges[2], _reverse);
            // On failure, the error's enum name is shown.
            StatusText.Text = error == FortyFiveDegreeCutError.None ? "完成" : error.ToString();
        }
    }

    /// <summary>
    /// 45度反切助手: the same window, cutting the other diagonal.
    /// </summary>
    public class FortyFiveDegreeReverseCutAssistWindow : FortyFiveDegreeCutAssistWindow
    {
        public FortyFiveDegreeReverseCutAssistWindow() : base(true)
        {
        }
    }
}
