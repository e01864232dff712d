using System.Windows.Controls;

namespace CatiaAider.Modules.BoltInsertModule.Views
{
    /// <summary>
    /// HoleCheckView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HoleCheckView : UserControl
    {
        public HoleCheckView()
        {
            // InitializeComponent loads the XAML and assigns the named fields, so it must run
            // first.
            InitializeComponent();
        }
    }
}
