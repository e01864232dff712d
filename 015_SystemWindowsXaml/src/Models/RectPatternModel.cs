using CatiaInterop.Shared.Service;
using Microsoft.Office.Interop.Excel;
using Vanara.PInvoke;

namespace System.Windows.Xaml.Models
{
    public class RectPatternModel : AxisModel
    {

        /// <summary>
        /// Only this class can set this; callers can only read it.
        /// </summary>
        public string TargetInstanceName { get; private set; }
    }
}
