using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
	/// <summary>
	/// 文本排版和坐标变换服务
	/// </summary>
	public static class TextLayoutService
	{
		#region 坐标变换
		/// <summary>
		/// 镜像变换
		/// </summary>
		public static void ApplyMirror(Queue<List<IGeomElement>> queue, bool horMirror, bool verMirror)
		{
			foreach (var geoms in queue)
			{
				// Each glyph mirrors about its own box centre, taken before any element moves, so
				// glyphs flip in place.
				Point pCenter = Center(GetRect(geoms));
				foreach (var geom in geoms)
				{
					var pts = geom.Points;
					for (int i = 0; i < pts.Length; i++)
					{
						// Reflection about the centre is x' = 2c - x, so c = 10 and x = 13 give 7.
						if (horMirror) pts[i].X = pCenter.X * 2 - pts[i].X;
						if (verMirror) pts[i].Y = pCenter.Y * 2 - pts[i].Y;
					}
				}
			}
		}

		/// <summary>
		/// 排版：缩放 + 间距 + 行距
		/// </summary>
		public static void ApplyLayout(Queue<List<IGeomElement>> queue, TextLayoutParams p, List<int> charSlots = null, List<int> charLineIndexes = null)
		{
			// TextSize is per 1000 outline units, so TextSize 5 gives xScale 0.005; FontScale only
			// stretches height.
			double xScale = p.TextSize / 1000d;
			double yScale = xScale * p.FontScale;

			// 缩放
			ScaleExisting(queue, xScale, yScale);

			// 字间距
			ApplyCharacterSpacing(queue, p, charLineIndexes);

			// 行距
			if (charSlots != null)
			{
				// This runs after scaling and spacing, so its full-line height is the scaled
				// text's height.
				ApplyLineSpacing(queue, p, charSlots, charLineIndexes);
			}

			// 对齐
			if (charLineIndexes != null)
			{
				ApplyAlignment(queue, p.LineAlignment, charLineIndexes);
			}
		}

		/// <summary>
		/// 旋转变换
		/// </summary>
		public static void ApplyRotation(Queue<List<IGeomElement>> queue, double angleDeg, Point? center = null)
		{
			// Positive angles turn counterclockwise when y points up.
			double rad = angleDeg * Math.PI / 180.0;
			double cos = Math.Cos(rad);
			double sin = Math.Sin(rad);

			foreach (var geoms in queue)
				{
					// 围绕中心旋转
					Point c;
					if (center != null)
					{
					c = center.Value;
					}
					else
					{
					// With no centre given, each glyph turns about its own box centre, not the
					// text's.
					c = Center(GetRect(geoms));
					}

				foreach (var geom in geoms)
				{
					var pts = geom.Points;
					for (int i = 0; i < pts.Length; i++)
					{
						pts[i] = Rotate(pts[i].X, pts[i].Y, c, cos, sin);
					}
				}
			}

			static Point Rotate(double x, double y, Point c, double cos, double sin)
			{
				double x0 = x - c.X, y0 = y - c.Y;
				return new Point(c.X + x0 * cos - y0 * sin, c.Y + x0 * sin + y0 * cos);
			}
		}

		/// <summary>
		/// 沿圆或曲线排布：each glyph (spaces included) goes, by the middle of its foot, to one
		/// sample and turns to the sample's direction. Circular text runs clockwise from
		/// StartAngleDeg over AngleSpanDeg on CircleRadius, upright outside the circle, or
		/// counterclockwise with its top to the centre when IsConcave; curve text follows
		/// CurveSamples. Horizontal and vertical text is left as it is.
		/// </summary>
		public static void ApplyArrangement(Queue<List<IGeomElement>> queue, TextLayoutParams p)
		{
			var glyphs = queue.ToList();
			var all = glyphs.SelectMany(a => a).ToList();
			if (all.Count == 0) return;

			IReadOnlyList<CurvePointSample> samples;
			double turn;
			if (p.Arrangement == TextArrangement.Circular)
			{
				var circle = Enumerable.Range(0, 360).Select(i => new Point(p.CircleRadius * Math.Cos(i * Math.PI / 180), p.CircleRadius * Math.Sin(i * Math.PI / 180))).ToList();
				samples = CurvePath2D.Create(circle, true).Resample(glyphs.Count, p.StartAngleDeg / 360, p.AngleSpanDeg / 360, !p.IsConcave);
				// The circle's points run counterclockwise, so its direction at a sample is the
				// counterclockwise tangent; clockwise text turns half round from it.
				turn = p.IsConcave ? 0 : 180;
			}
			else if (p.Arrangement == TextArrangement.Curve && p.CurveSamples != null)
			{
				samples = p.CurveSamples;
				turn = 0;
			}
			else return;

			double foot = GetRect(all).Top;
			for (int i = 0; i < glyphs.Count && i < samples.Count; i++)
			{
				if (glyphs[i].Count == 0) continue;
				var rect = GetRect(glyphs[i]);
				Translate(glyphs[i], samples[i].X - (rect.Left + rect.Right) / 2, samples[i].Y - foot);
				ApplyRotation(new Queue<List<IGeomElement>>(new[] { glyphs[i] }), samples[i].AngleDeg + turn, new Point(samples[i].X, samples[i].Y));
			}
		}
		#endregion

		#region 私有辅助
		private static void ScaleExisting(Queue<List<IGeomElement>> queue, double xScale, double yScale)
		{
			// All glyphs share one baseline from the whole text's box, while x scales about 0. Top
			// 0, Height 1000 and FontYBaseLinePerc 0.2 give baseline 200; y = 700 with yScale 0.01
			// becomes 205.
			var rect = GetRect(queue.SelectMany(a => a));
			var yBaseline = rect.Top + rect.Height * Properties.Settings.Default.FontYBaseLinePerc;

			foreach (List<IGeomElement>? geoms in queue)
			{
				foreach (IGeomElement? geom in geoms)
				{
					var pts = geom.Points;
					for (int i = 0; i < pts.Length; i++)
					{
						pts[i].X *= xScale;
						pts[i].Y = (pts[i].Y - yBaseline) * yScale + yBaseline;
					}
				}
			}
		}

		private static void ApplyCharacterSpacing(Queue<List<IGeomElement>> queue, TextLayoutParams p, List<int> charLineIndexes)
		{
			int q = 0;
			double xOffset = 0;
			// Where the next glyph's left edge goes; NaN at the start of a line.
			double x0 = double.NaN;

			foreach (var geoms in queue)
			{
				// 行首重置偏移：只使用 lineIndex 判定
				if (q == 0 || (charLineIndexes != null && charLineIndexes[q] != charLineIndexes[q - 1]))
				{
					// A new line index resets the offset, so each line's first glyph keeps its x.
					// charLineIndexes needs one entry per glyph.
					x0 = double.NaN;
				}

				// A glyph with no outline (a space) takes a third of the text size and the spacing.
				if (geoms.Count == 0)
				{
					x0 = (double.IsNaN(x0) ? 0 : x0) + p.TextSize / 3 + p.TextSpace;
					q++;
					continue;
				}

				var rect = GetRect(geoms);
				xOffset = double.IsNaN(x0) ? 0 : rect.Left - x0;

				foreach (var geom in geoms)
				{
					var pts = geom.Points;
					for (int i = 0; i < pts.Length; i++)
					{
						pts[i].X -= xOffset;
					}
				}

				// The next glyph starts TextSpace after this glyph's right edge after its shift.
				x0 = rect.Right - xOffset + p.TextSpace;
				q++;
			}
		}

		private static void ApplyLineSpacing(Queue<List<IGeomElement>> queue, TextLayoutParams p,
											 List<int> charSlots, List<int> charLineIndexes)
		{
			var list = queue.ToList();
			if (list.Count == 0) return;

			// The height is measured once over all glyphs before any move, so every line uses the
			// same height.
			var rect0 = GetRect(list.SelectMany(a => a));
			double yOffsetFullLine = rect0.Height * (1 + p.LineSpacing);
			double yScale = p.TextSize / 1000d * p.FontScale;
			// One line-index step: TextSize 5, FontScale 1 and LineSpacing 0.5 give 0.005 * 40
			// * 1.5 = 0.3.
			double yOffsetLine = yScale * 40 * (1 + p.LineSpacing);

			for (int i = 0; i < list.Count; i++)
			{
				// Slot -1 leaves a glyph unmoved. charSlots and charLineIndexes must line up with
				// the queue.
				if (charSlots[i] == -1) continue;

				// IsTop adds one extra line step to every glyph.
				int fm = charLineIndexes[i] + (p.IsTop ? 1 : 0);
				double dy = fm * yOffsetLine + charSlots[i] * yOffsetFullLine;

				foreach (var geom in list[i])
				{
					var pts = geom.Points;
					for (int q = 0; q < pts.Length; q++)
					{
						pts[q].Y += dy;
					}
				}
			}
		}

		/// <summary>
		/// Shifts each line so that it stands left, centred or right within the widest line.
		/// </summary>
		private static void ApplyAlignment(Queue<List<IGeomElement>> queue, TextLineAlignment alignment, List<int> charLineIndexes)
		{
			var list = queue.ToList();
			var lines = Enumerable.Range(0, list.Count).Where(i => list[i].Count > 0).GroupBy(i => charLineIndexes[i])
				.Select(g => (Glyphs: g.Select(i => list[i]).ToList(), Rect: GetRect(g.SelectMany(i => list[i])))).ToList();
			if (lines.Count == 0 || alignment == TextLineAlignment.Left) return;

			double left = lines.Min(l => l.Rect.Left), right = lines.Max(l => l.Rect.Right);
			foreach (var line in lines)
			{
				double dx = alignment == TextLineAlignment.Center
					? (left + right) / 2 - (line.Rect.Left + line.Rect.Right) / 2
					: right - line.Rect.Right;
				Translate(line.Glyphs.SelectMany(g => g), dx, 0);
			}
		}

		/// <summary>
		/// Moves every point of the elements by (dx, dy).
		/// </summary>
		internal static void Translate(IEnumerable<IGeomElement> elements, double dx, double dy)
		{
			foreach (var geom in elements)
			{
				var pts = geom.Points;
				for (int i = 0; i < pts.Length; i++)
				{
					pts[i].X += dx;
					pts[i].Y += dy;
				}
			}
		}

		private static Point Center(Rect r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		/// <summary>
		/// 获取边界矩形
		/// </summary>
		private static Rect GetRect(IEnumerable<IGeomElement> geoms)
		{
			// An empty sequence never updates these extremes, so callers should pass at least one
			// element.
			double minX = double.MaxValue, minY = double.MaxValue;
			double maxX = double.MinValue, maxY = double.MinValue;

			foreach (var geom in geoms)
			{
				foreach (var pt in geom.Points)
				{
					minX = Math.Min(minX, pt.X);
					minY = Math.Min(minY, pt.Y);
					maxX = Math.Max(maxX, pt.X);
					maxY = Math.Max(maxY, pt.Y);
				}
			}

			return new Rect(new Point(minX, minY), new Point(maxX, maxY));
		}
		#endregion
	}
}
