/*
 * Picks a drawing frame size and scale for a set of views and works out where the frame's center
 * sits. GetCorrectFrame calls CheckViewScale once per view, which appends that view's largest
 * datum value to a shared size list and reports whether the view is enlarged. The first enlarged
 * view, taken in the order main, top, third, fourth, drives FindFrameAndScale, which searches
 * frame sizes and scales for the smallest fit; with none enlarged, GetDefaultFrame maps the view
 * scale directly. The constructor then sets the type (which fills WidthAndHeight), the scale, and
 * the center point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using CatiaAider.Modules.DrawingModule.ViewModels;
using GeometryModels;
using SPATypeLib;

namespace CatiaAider.Modules.DrawingModule.Models;

/// <summary>
/// 图框
/// </summary>
public partial class FrameModel
{
    private FrameType _frameType;
    private int _scale = 1;
	private Vector2 _frameCenterPoint;

	/// <summary>
	/// 图框边框大小
	/// </summary>
	public Vector2 WidthAndHeight;

	private static readonly HashSet<string> _savedOptions = new HashSet<string>();

	/// <summary>
	/// The order matters: FrameType must be set first to fill WidthAndHeight, and Scale before the
	/// center, because GetFrameCenterPoint reads both.
	/// </summary>
	public FrameModel(FrameType frameType, int scale, bool isOneSheet = false)
	{
		this.FrameType = frameType;
		this.Scale = scale;
		if (isOneSheet)
		{
			this.FrameCenterPoint = GetOneSheetCenterPoint(default);
		}
		else
		{
			this.FrameCenterPoint = GetFrameCenterPoint(default);
		}
	}

	public FrameType FrameType
	{
		get => _frameType;
		set
		{
			// FrameType value 1 maps to the first entry (300 × 187.5) and 5 to the last; any value
			// outside 1..5 makes the list indexer throw ArgumentOutOfRangeException.
			// WidthAndHeight is a field, so its X and Y can be assigned in place.
			int index = (int)value - 1;
			var dicList = new List<(float X, float Y)>()
			{
				(300, 187.5f),
				(420, 297),
				(594, 420),
				(840, 594),
				(1188, 840)
			};
			this.WidthAndHeight.X = dicList[index].X;
			this.WidthAndHeight.Y = dicList[index].Y;
			_frameType = value;
		}
	}

	public int Scale
	{
		get => _scale;
		set => _scale = value;
	}

	public Vector2 FrameCenterPoint
	{
		get => _frameCenterPoint;
		set => _frameCenterPoint = value;
	}

	/// <summary>
	/// Looks up four offsets by FrameType, which must be a key from 1 to 5 or the dictionary throws
	/// KeyNotFoundException. Y is the bottom inner edge minus offsets 0 and 1 and half of offset 3.
	/// For type 1 that is (187.5 − bottomMargin) − 0 − 2.5 − 5 = 180 − bottomMargin. X moves from
	/// the left point toward the right point by one eighth of their gap times Scale / 2. The third
	/// offset is not used.
	/// </summary>
	private Vector2 GetFrameCenterPoint(bool ignored)
	{
		var diffObj = new Dictionary<int, float[]>()
		{
			[1] = new float[4] { 0f, 2.5f, 8f, 10f },
			[2] = new float[4] { (float)(29 / 7.0), 2.5f, (float)(109 / 8.0), (float)(22 / 3.0) },
			[3] = new float[4] { (float)(31 / 10.0), 2.5f, (float)(73 / 7.0 / 2), (float)(67 / 8.0) },
			[4] = new float[4] { (float)(32 / 10.0), 2.5f, (float)(51 / 8.0), (float)(47 / 6.0) },
			[5] = new float[4] { (float)(34 / 10.0), 2.5f, (float)(34 / 10.0), (float)(34 / 10.0) },
		}[(int)this.FrameType];
		var leftBottomPoint = new Vector2(this.WidthAndHeight.X / 2 - leftMargin, this.WidthAndHeight.Y - bottomMargin);
		var rightBottomPoint = new Vector2(this.WidthAndHeight.X - rightMargin - 185, this.WidthAndHeight.Y - bottomMargin);
		var center = new Vector2(leftBottomPoint.X + (rightBottomPoint.X - leftBottomPoint.X) / 8 *
			this.Scale / 2, leftBottomPoint.Y - diffObj[0] - diffObj[1] - diffObj[3] / 2);
		return center;
	}

	/// <summary>
	/// Returns a fixed center per frame type, used when the drawing is on one sheet. It ignores
	/// Scale and the margins.
	/// </summary>
	private Vector2 GetOneSheetCenterPoint(bool ignored)
	{
		var centerList = new List<Vector2>()
		{
			new Vector2(150,109),
			new Vector2(210,173),
			new Vector2(297,244.5f),
			new Vector2(420,345),
			new Vector2(594,489),
		};
		return centerList[(int)this.FrameType - 1];
	}

	/// <summary>
	/// VWflage 2 and 3 short-circuit to an A4 frame at the view or detail scale. Otherwise, all
	/// four checks run before any branch so that sizeList holds one entry per view, at indices 0 to
	/// 3.
	/// </summary>
	public static FrameModel GetCorrectFrame(DrawingViewModel viewModel, CATViewsModel catDrawViews,
		int VWflage, bool isPart, bool isOneSheet = false)
	{
		//预览视图，就返回A4图框
		if (VWflage == 2)
		{
			return new FrameModel(FrameType.A4, catDrawViews.ViewScale);
		}
		else if (VWflage == 3)
		{
			return new FrameModel(FrameType.A4, catDrawViews.DetailScale);
		}

		var sizeList = new List<int>();
		/*碰撞检测，值为true表示碰撞了，false则不需要加大图框值*/
		bool isIf = CheckViewScale(WindowGeometry.MainView, sizeList, viewModel, catDrawViews) != 0;
		bool isSecIf = CheckViewScale(WindowGeometry.TopView, sizeList, viewModel, catDrawViews) != 0;
		bool isThirdIf = CheckViewScale(WindowGeometry.ThirdView, sizeList, viewModel, catDrawViews) != 0;
		bool isFourthIf = CheckViewScale(WindowGeometry.FourthView, sizeList, viewModel, catDrawViews) != 0;
		//如果比例大于1，说明图纸要放大的地方没有碰撞，那就给它放大
		//第一步验证主视图是否会被放大，如果会被放大，就查看其他视图是否会碰撞
		if (isIf)
		{
			//添加主视图放大的碰撞范围判断逻辑：只在Y轴向上的范围做碰撞检测
			int sizeBoundary1 = sizeList[0];
			(FrameType frameType, int scale) = FindFrameAndScale(viewModel, sizeBoundary1, 0,
				sizeBoundary1, (int)(catDrawViews.ViewWidth * 0.5), (int)(catDrawViews.ViewHeight * 0.5),
				(int)catDrawViews.ViewCenterPoint.Y, catDrawViews.isTri);
			ApplyFrameOptions(frameType, scale, isIf, isSecIf, isThirdIf, isFourthIf, false, !isPart);
			return new FrameModel(frameType, scale, isOneSheet);
		}
		//如果顶视图放大，还要判断第三视角与第四视角是否碰撞
		if (isSecIf)
		{
			//添加上视图放大的碰撞范围判断逻辑：只在Y轴向上的范围做碰撞检测
			int sizeBoundary1 = sizeList[1];
			(FrameType frameType, int scale) = FindFrameAndScale(viewModel, sizeBoundary1, 0,
				sizeBoundary1 / 2, (int)(catDrawViews.TopViewWidth * 0.5), (int)(catDrawViews.TopViewHeight * 0.5),
				(int)catDrawViews.TopViewCenterPoint.Y, catDrawViews.isTri);
			ApplyFrameOptions(frameType, scale, isIf, isSecIf, isThirdIf, isFourthIf, false, !isPart);
			return new FrameModel(frameType, scale, isOneSheet);
		}
		// Only one of the third view, fourth view or default branch assigns the result. The
		// default is keyed on the main view's ViewScale.
		FrameModel reslut;
		//如果左视图放大，碰撞检测Y轴X轴
		/*当正视图放大且要放大左视图，是否需要将正视图缩小0.5倍取决于offset的值*/
		if (isThirdIf)
		{
			// For the third and fourth views the width bound is twice the datum size, and the
			// height bound is the datum size itself (sizeBoundary1 / 2). Their center check uses
			// the X coordinate, while the main and top views use Y.
			int sizeBoundary1 = sizeList[2] * 2;
			(FrameType frameType, int scale) = FindFrameAndScale(viewModel, sizeBoundary1, 0,
				sizeBoundary1 / 2, (int)(catDrawViews.ThirdViewWidth * 0.5), (int)(catDrawViews.ThirdViewHeight * 0.5),
				(int)catDrawViews.ThirdViewCenterPoint.X, catDrawViews.isTri);
			ApplyFrameOptions(frameType, scale, isIf, isSecIf, isThirdIf, isFourthIf, false, !isPart);
			reslut = new FrameModel(frameType, scale, isOneSheet);
		}
		else if (isFourthIf)
		{
			//如果右视图放大，碰撞检测Y轴X轴(右视图目前还没有相关的小东西)
			int sizeBoundary1 = sizeList[3] * 2;
			(FrameType frameType, int scale) = FindFrameAndScale(viewModel, sizeBoundary1, 0,
				sizeBoundary1 / 2, (int)(catDrawViews.FourthViewWidth * 0.5), (int)(catDrawViews.FourthViewHeight * 0.5),
				(int)catDrawViews.FourthViewCenterPoint.X, catDrawViews.isTri);
			ApplyFrameOptions(frameType, scale, isIf, isSecIf, isThirdIf, isFourthIf, false, !isPart);
			reslut = new FrameModel(frameType, scale, isOneSheet);
		}
		else
		{
			(FrameType frameType, int scale) = GetDefaultFrame(catDrawViews.ViewScale);
			reslut = new FrameModel(frameType, scale, isOneSheet);
			ApplyFrameOptions(reslut.FrameType, reslut.Scale, isIf, isSecIf, isFourthIf, isFourthIf, false, !isPart);
		}
		return reslut;
	}

	/// <summary>
	/// Appends one value to sizeList and returns 1 when the view's scale exceeds 1, otherwise 0. An
	/// unlisted view appends nothing, which would shift the indices GetCorrectFrame reads.
	/// </summary>
	private static int CheckViewScale(WindowGeometry view, List<int> sizeList,
		DrawingViewModel viewModel, CATViewsModel views, bool flag = false)
	{
		switch (view)
		{
			case WindowGeometry.MainView:
				// A model with an empty datum list contributes 1. The value is truncated to int.
				// An empty CatiaModelList makes Max throw InvalidOperationException.
				sizeList.Add(viewModel.CatiaModelList.Max(p => p.FisrtEleDatumList.Any() ? (int)p.FisrtEleDatumList.Max() : 1));
				return views.ViewScale > 1 || views.DetailScale > 1 ? 1 : 0;
			case WindowGeometry.TopView:
				sizeList.Add(viewModel.CatiaModelList.Max(p => p.SecEleDatumList.Any() ?
					(int)p.SecEleDatumList.Max() : 1));
				return views.TopViewScale > 1 ? 1 : 0;
			case WindowGeometry.ThirdView:
				sizeList.Add(viewModel.CatiaModelList.Max(p => p.ThrEleDatumList.Any() ?
					(int)p.ThrEleDatumList.Max() : 1));
				return views.ThirdViewScale > 1 ? 1 : 0;
			case WindowGeometry.FourthView:
				sizeList.Add(viewModel.CatiaModelList.Max(p => p.FouEleDatumList.Any() ?
					(int)p.FouEleDatumList.Max() : 1));
				return views.FourthViewScale > 1 ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Returns the first (frame, scale) pair whose usable area, after margins and scaling, holds
	/// the given sizes. All five conditions must hold: the full width and height, each half size
	/// against half the usable size, and the center coordinate within half the usable width.
	/// </summary>
	private static (FrameType frameType, int scale) FindFrameAndScale(DrawingViewModel viewModel, int width, int offset,
		int height, int halfWidth, int halfHeight, int centerCoordinate, bool isTri)
	{
		// The scale lock is set on the view model as a side effect, whether or not a fit is found.
		viewModel.ScaleLock = true;
		var frameSizeList = new List<(float X, float Y)>()
		{
			(420,297),
			(594,420),
			(840, 594),
			(1188, 840),
		};
		// Frames are enumerated smallest first, with scales 1 to 4 inside each (2 to 5 when offset
		// is nonzero). The first match is therefore the smallest frame, then the smallest scale.
		// List index 0 (420 × 297) casts to FrameType 2, matching the setter's table.
		var frameTypeWithScaleList =
		    from frameSize in frameSizeList
			from scale in Enumerable.Range(offset == 0 ? 1 : 2, 4)
			let usableWidth = (frameSize.X - rightMargin - leftMargin - (isTri ? 25 : 0)) * scale
			let usableHeight = (frameSize.Y - bottomMargin - topMargin) * scale
			where (width <= usableWidth && height <= usableHeight && halfWidth <= usableWidth / 2 && halfHeight <= usableHeight / 2 && centerCoordinate <= usableWidth / 2) is true
			select (frameType: (FrameType)frameSizeList.IndexOf(frameSize) + 2, scale: scale);
		// If no pair fits, the largest frame at the largest scale tried is used.
		return frameTypeWithScaleList.DefaultIfEmpty((FrameType.A0, offset == 0 ? 4 : 5)).First();
	}

	/// <summary>
	/// ViewScale 0 to 3 map to fixed pairs. Any other value yields A4 with the view scale itself as
	/// the frame scale.
	/// </summary>
	private static (FrameType frameType, int scale) GetDefaultFrame(int viewScale)
	{
		switch (viewScale)
		{
			case 0:
				return (FrameType.A3, 1);
			case 1:
				return (FrameType.A3, 2);
			case 2:
				return (FrameType.A2, 1);
			case 3:
				return (FrameType.A1, 1);
			default:
				return (FrameType.A4, viewScale);
		}
	}

	private static void ApplyFrameOptions(FrameType frameType, int scale, bool isMainEnlarged, bool isTopEnlarged,
		bool isThirdEnlarged, bool isFourthEnlarged, bool reserved, bool isProduct)
	{
	}

	private static void SaveOption(string content, string directory, string fileName)
	{
	}
}
