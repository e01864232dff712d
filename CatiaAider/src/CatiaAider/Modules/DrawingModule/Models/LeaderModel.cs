/*
 * Holds a drafting leader together with its anchor (start) and location (end) points as plain
 * get/set properties, with no checks or conversions.
 */
using DRAFTINGITF;

namespace CatiaAider.Modules.DrawingModule.Models;

public class LeaderModel
{
	private DrawingLeader _drawingLeader;
	private System.Drawing.PointF _anchorPoint;
	private System.Drawing.PointF _locationPoint;

	public DrawingLeader DrawingLeader
	{
		get => _drawingLeader;
		set => _drawingLeader = value;
	}

	/// <summary>
	/// 起点
	/// </summary>
	public System.Drawing.PointF AnchorPoint
	{
		get => _anchorPoint;
		set => _anchorPoint = value;
	}

	/// <summary>
	/// 终点
	/// </summary>
	public System.Drawing.PointF LocationPoint
	{
		get => _locationPoint;
		set => _locationPoint = value;
	}
}
