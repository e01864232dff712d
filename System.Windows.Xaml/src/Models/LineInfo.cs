/*
 * Holds a line segment's start, middle and end points, direction, centre, length and part number;
 * the SelectedElement constructor leaves every property at its default.
 */
using System.Numerics;
using INFITF;
namespace System.Windows.Xaml.Models
{
    public class LineInfo
    {
        public LineInfo(){}
        public LineInfo(SelectedElement selectedElement)
        {
        }

        public double Length { get; set; }
        public string PartNumber { get; set; }
        public Vector3 StartPt { get; set; }
        public Vector3 MiddlePt { get; set; }
        public Vector3 EndPt { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 COG { get; set; }
    }
}
