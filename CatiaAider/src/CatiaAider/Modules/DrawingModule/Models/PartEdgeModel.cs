/*
 * Holds a selected part edge with its start, middle and end points in 3D. Length has a private
 * setter, so code outside the class can only read it.
 */
using System.Numerics;
using INFITF;

namespace CatiaAider.Modules.DrawingModule.Models;

public class PartEdgeModel
{
	private SelectedElement _selectedElement;
	private Vector3 _startPoint;
	private Vector3 _middlePoint;
	private Vector3 _endPoint;
	private double _length;

	public SelectedElement SelectedEdge
	{
		get => _selectedElement;
		set => _selectedElement = value;
	}

	public Vector3 StartPoint
	{
		get => _startPoint;
		set => _startPoint = value;
	}

	public Vector3 MiddlePoint
	{
		get => _middlePoint;
		set => _middlePoint = value;
	}

	public Vector3 EndPoint
	{
		get => _endPoint;
		set => _endPoint = value;
	}

	public double Length { get => _length; private set => _length = value; }
}
