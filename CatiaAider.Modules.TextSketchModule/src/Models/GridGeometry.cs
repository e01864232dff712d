using System;
using System.Text;

namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// 3D 点（世界坐标，单位 mm）
/// </summary>
/// <param name="X">X 坐标</param>
/// <param name="Y">Y 坐标</param>
/// <param name="Z">Z 坐标</param>
public readonly record struct GridPoint3(double X, double Y, double Z)
{
	/// <summary>
	/// 点平移（点 + 向量 = 点）
	/// </summary>
	/// <param name="p">起点</param>
	/// <param name="v">向量</param>
	/// <returns>平移后的点</returns>
	public static GridPoint3 operator +(GridPoint3 p, GridVector3 v) =>
		new(p.X + v.X, p.Y + v.Y, p.Z + v.Z);

	/// <summary>
	/// 点做差（点 - 点 = 向量）
	/// </summary>
	/// <param name="a">终点</param>
	/// <param name="b">起点</param>
	/// <returns>向量 a-b</returns>
	public static GridVector3 operator -(GridPoint3 a, GridPoint3 b) =>
		new(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

	/// <summary>
	/// 点在某轴上的坐标值
	/// </summary>
	/// <param name="axis">轴枚举</param>
	/// <returns>坐标值</returns>
	public double Coordinate(BaseGridWorldAxis axis) => axis switch
	{
		BaseGridWorldAxis.X => X,
		BaseGridWorldAxis.Y => Y,
		BaseGridWorldAxis.Z => Z,
		_ => throw new ArgumentOutOfRangeException(nameof(axis))
	};

	/// <summary>
	/// 转换为字符串
	/// </summary>
	/// <returns>人类可读字符串</returns>
	public override string ToString()
	{
		var sb = new StringBuilder(64);
		sb.Append('(');
		// The invariant culture always prints '.' as the decimal point, with up to 19 places and
		// no trailing zeros: 1.50 prints as "1.5mm" and 2 as "2mm".
		sb.Append(X.ToString("0.###################", Utils.InvariantCulture)).Append("mm");
		sb.Append(", ");
		sb.Append(Y.ToString("0.###################", Utils.InvariantCulture)).Append("mm");
		sb.Append(", ");
		sb.Append(Z.ToString("0.###################", Utils.InvariantCulture)).Append("mm");
		sb.Append(')');
		return sb.ToString();
	}
}

/// <summary>
/// 3D 向量（带单位 mm）
/// </summary>
/// <param name="X">X 分量</param>
/// <param name="Y">Y 分量</param>
/// <param name="Z">Z 分量</param>
public readonly record struct GridVector3(double X, double Y, double Z)
{
	/// <summary>
	/// X 轴单位向量
	/// </summary>
	public static GridVector3 UnitX => new(1, 0, 0);

	/// <summary>
	/// Y 轴单位向量
	/// </summary>
	public static GridVector3 UnitY => new(0, 1, 0);

	/// <summary>
	/// Z 轴单位向量
	/// </summary>
	public static GridVector3 UnitZ => new(0, 0, 1);

	/// <summary>
	/// 向量长度（模长）
	/// </summary>
	public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

	/// <summary>
	/// 向量在某轴上的分量
	/// </summary>
	/// <param name="axis">轴枚举</param>
	/// <returns>分量值</returns>
	public double Coordinate(BaseGridWorldAxis axis) => axis switch
	{
		BaseGridWorldAxis.X => X,
		BaseGridWorldAxis.Y => Y,
		BaseGridWorldAxis.Z => Z,
		_ => throw new ArgumentOutOfRangeException(nameof(axis))
	};

	/// <summary>
	/// 单位化当前向量（长度为 1）
	/// </summary>
	/// <returns>单位向量</returns>
	public GridVector3 Normalize()
	{
		var len = Length;
		// double.Epsilon is the smallest positive double, so only a zero or fully underflowed
		// length throws, and tiny vectors still normalize. The label "zeroVector" tells this case
		// apart from segments, which share the error code.
		if (len <= double.Epsilon)
			throw new BaseGridPlanningException(BaseGridErrorCode.GeometrySegmentDegenerate, "zeroVector", null);

		return new GridVector3(X / len, Y / len, Z / len);
	}

	/// <summary>
	/// 向量相加
	/// </summary>
	/// <param name="a">向量A</param>
	/// <param name="b">向量B</param>
	/// <returns>和向量</returns>
	public static GridVector3 operator +(GridVector3 a, GridVector3 b) =>
		new(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

	/// <summary>
	/// 向量相减
	/// </summary>
	/// <param name="a">向量A</param>
	/// <param name="b">向量B</param>
	/// <returns>差向量 a-b</returns>
	public static GridVector3 operator -(GridVector3 a, GridVector3 b) =>
		new(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

	/// <summary>
	/// 向量数乘
	/// </summary>
	/// <param name="v">向量</param>
	/// <param name="s">标量</param>
	/// <returns>缩放后的向量</returns>
	public static GridVector3 operator *(GridVector3 v, double s) =>
		new(v.X * s, v.Y * s, v.Z * s);

	/// <summary>
	/// 向量数除
	/// </summary>
	/// <param name="v">向量</param>
	/// <param name="s">标量</param>
	/// <returns>缩放后的向量</returns>
	public static GridVector3 operator /(GridVector3 v, double s) =>
		new(v.X / s, v.Y / s, v.Z / s);

	/// <summary>
	/// 向量置反
	/// </summary>
	/// <param name="v">原向量</param>
	/// <returns>取反后的向量</returns>
	public static GridVector3 operator -(GridVector3 v) => new(-v.X, -v.Y, -v.Z);

	/// <summary>
	/// 向量内积
	/// </summary>
	/// <param name="a">向量A</param>
	/// <param name="b">向量B</param>
	/// <returns>内积值</returns>
	public static double Dot(GridVector3 a, GridVector3 b) =>
		a.X * b.X + a.Y * b.Y + a.Z * b.Z;

	/// <summary>
	/// 向量外积（叉积）
	/// </summary>
	/// <param name="a">向量A</param>
	/// <param name="b">向量B</param>
	/// <returns>叉积向量</returns>
	public static GridVector3 Cross(GridVector3 a, GridVector3 b) => new(
		a.Y * b.Z - a.Z * b.Y,
		a.Z * b.X - a.X * b.Z,
		a.X * b.Y - a.Y * b.X
	);

	/// <summary>
	/// 从轴名得到单位向量
	/// </summary>
	/// <param name="axis">轴枚举</param>
	/// <returns>对应单位向量</returns>
	public static GridVector3 FromAxis(BaseGridWorldAxis axis) => axis switch
	{
		BaseGridWorldAxis.X => UnitX,
		BaseGridWorldAxis.Y => UnitY,
		BaseGridWorldAxis.Z => UnitZ,
		_ => throw new ArgumentOutOfRangeException(nameof(axis))
	};

	/// <summary>
	/// 转换为字符串
	/// </summary>
	/// <returns>人类可读字符串</returns>
	public override string ToString()
	{
		// This uses the same format as GridPoint3, so points and vectors print alike.
		var sb = new StringBuilder(64);
		sb.Append('(');
		sb.Append(X.ToString("0.###################", Utils.InvariantCulture)).Append("mm");
		sb.Append(", ");
		sb.Append(Y.ToString("0.###################", Utils.InvariantCulture)).Append("mm");
		sb.Append(", ");
		sb.Append(Z.ToString("0.###################", Utils.InvariantCulture)).Append("mm");
		sb.Append(')');
		return sb.ToString();
	}
}

/// <summary>
/// 3D 空间中的两点线段
/// </summary>
/// <param name="Start">起点（世界坐标）</param>
/// <param name="End">终点（世界坐标）</param>
public readonly record struct GridSegment3(GridPoint3 Start, GridPoint3 End)
{
	/// <summary>
	/// 线段长度（欧氏距离）
	/// </summary>
	public double Length
	{
		get
		{
			// A zero-length segment returns 0 here, whereas Direction throws for it.
			var dx = End.X - Start.X;
			var dy = End.Y - Start.Y;
			var dz = End.Z - Start.Z;
			return Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}
	}

	/// <summary>
	/// 归一化的方向向量（结束 - 起始）
	/// </summary>
	public GridVector3 Direction
	{
		get
		{
			// This is computed inline rather than through Normalize. The threshold is the same,
			// but the label is "segmentTooShort".
			var dx = End.X - Start.X;
			var dy = End.Y - Start.Y;
			var dz = End.Z - Start.Z;
			var len = Math.Sqrt(dx * dx + dy * dy + dz * dz);
			if (len <= double.Epsilon)
				throw new BaseGridPlanningException(BaseGridErrorCode.GeometrySegmentDegenerate, "segmentTooShort", null);

			// Start (0,0,0) and End (3,4,0) give length 5 and direction (0.6, 0.8, 0).
			return new GridVector3(dx / len, dy / len, dz / len);
		}
	}

	/// <summary>
	/// 转换为字符串
	/// </summary>
	/// <returns>人类可读字符串</returns>
	public override string ToString()
	{
		var sb = new StringBuilder(128);
		// Both ends reuse GridPoint3's mm format.
		sb.Append("Start=").Append(Start.ToString()).Append(", ");
		sb.Append("End=").Append(End.ToString());
		return sb.ToString();
	}
}

/// <summary>
/// 3D 空间中的平面
/// </summary>
/// <param name="Point">平面上的一个点（世界坐标）</param>
/// <param name="Normal">平面法向（单位向量）</param>
public readonly record struct GridPlane3(GridPoint3 Point, GridVector3 Normal)
{
	/// <summary>
	/// 转换为字符串
	/// </summary>
	/// <returns>人类可读字符串</returns>
	public override string ToString()
	{
		// The record never normalizes Normal, so callers must supply a unit vector as documented.
		var sb = new StringBuilder(128);
		sb.Append("Point=").Append(Point.ToString()).Append(", ");
		sb.Append("Normal=").Append(Normal.ToString());
		return sb.ToString();
	}
}
