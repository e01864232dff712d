/*
 * Turns a selected CATIA edge into root-space geometry. Assigning SelectedEdge measures the edge
 * through the SPA workbench and fills the start, end, midpoint and length properties in one step.
 */
namespace CatiaInterop.Shared.Models;
using System;
using System.Numerics;
using INFITF;
using MECMOD;
using SPATypeLib;

public class PartEdgeModel
{
    private SelectedElement? _selectedEdge;
    private Vector3 _startPoint;
    private Vector3 _middlePoint;
    private Vector3 _endPoint;
    private double _length;

    public SelectedElement? SelectedEdge
    {
        get => _selectedEdge;
        set
        {
            _selectedEdge = value;
            // A null or non-edge selection is still stored, but it leaves the previous points and
            // length in place.
            if (_selectedEdge is null)
            {
                return;
            }

            var edge = _selectedEdge;
            if (edge.Value is not Edge)
            {
                return;
            }
            var matrixToRoot = edge.GetMatrixToRoot();
            var workbench = (SPAWorkbench)edge.Document.GetWorkbench("SPAWorkbench");
            var measurable = workbench.GetMeasurable(edge.Reference);
            var points = new object[9];
            // The nine values are three xyz triples. The first and last triples serve as start and
            // end, in part coordinates until they are transformed to root space.
            measurable.GetPointsOnCurve(ref points);
            var coordinates = Array.ConvertAll<object, double>(points, Convert.ToDouble);
            var startPoint = coordinates[..3].ToVector3f().TransformPointBy(matrixToRoot);
            var endPoint = coordinates[6..].ToVector3f().TransformPointBy(matrixToRoot);
            var length = measurable.Length;
            // This is the midpoint of the straight chord between the ends, so for an arc it lies
            // off the curve.
            var middlePoint = (startPoint + endPoint) / 2;
            StartPoint = startPoint;
            MiddlePoint = middlePoint;
            EndPoint = endPoint;
            Length = length;
        }
    }

    public Vector3 StartPoint { get => _startPoint; set => _startPoint = value; }

    public Vector3 MiddlePoint { get => _middlePoint; set => _middlePoint = value; }

    public Vector3 EndPoint { get => _endPoint; set => _endPoint = value; }

    public double Length { get => _length; private set => _length = value; }

    /// <summary>
    /// StartPos and EndPos are aliases with no storage of their own.
    /// </summary>
    public Vector3 StartPos { get => StartPoint; set => StartPoint = value; }

    public Vector3 EndPos { get => EndPoint; set => EndPoint = value; }
}
