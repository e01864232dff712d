/*
 * Rectangular pattern model that passes its document flag, two edge selections and support face
 * unchanged to AxisModel.
 */
using CatiaInterop.Shared.Service;
using Vanara.PInvoke;

namespace System.Windows.Xaml.Models
{
    public class RectPatternModel : AxisModel
    {
        public RectPatternModel(bool isPartDoc, INFITF.SelectedElement edgex, INFITF.SelectedElement edgey,
            INFITF.SelectedElement supportFace) : base(isPartDoc, edgex, edgey, supportFace) { }

        public string TargetInstanceName { get; private set; }
    }
}
