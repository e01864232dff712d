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
			// Each non-point element holds four x,y pairs in Data, read as
			// [x0,y0,x1,y1,x2,y2,x3,y3].
			int step = 4;
			foreach (var geoms in queue)
			{
				// Each glyph mirrors about its own box centre, taken before any element moves, so
				// glyphs flip in place.
				Point pCenter = GetRect(geoms).Center;
				foreach (var geom in geoms)
				{
					if (geom.GeomType == Geom.Point)
					{
						// Reflection about the centre is x' = 2c - x, so c = 10 and x = 13 give 7.
						if (horMirror) geom.X = pCenter.X * 2 - geom.X;
						if (verMirror) geom.Y = pCenter.Y * 2 - geom.Y;
					}
					else
					{
						for (int i = 0; i < step; i++)
						{
							if (horMirror) geom.Data[i * 2 + 0] = pCenter.X * 2 - geom.Data[i * 2 + 0];
							if (verMirror) geom.Data[i * 2 + 1] = pCenter.Y * 2 - geom.Data[i * 2 + 1];
						}
					}
				}
			}
		}

		/// <summary>
		/// 排版：缩放 + 间距 + 行距
		/// </summary>
		public static void ApplyLayout(Queue<List<IGeomElement>> queue, TextLayoutParams p, List<int> charSlots = null, List<int> charLineIndexes = null)
		{
			// FontSize is per 1000 outline units, so FontSize 5 gives xScale 0.005; FontScale only
			// stretches height.
			double xScale = p.FontSize / 1000d;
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
					c = GetRect(geoms).Center;
					}

				foreach (var geom in geoms)
				{
					if (geom.GeomType == Geom.Point)
					{
						Point r = Rotate(geom.X, geom.Y, c, cos, sin);
						geom.X = r.X;
						geom.Y = r.Y;
					}
					else
					{
						for (int i = 0; i < 4; i++)
						{
							Point r = Rotate(geom.Data[i * 2 + 0], geom.Data[i * 2 + 1], c, cos, sin);
							geom.Data[i * 2 + 0] = r.X;
							geom.Data[i * 2 + 1] = r.Y;
						}
					}
				}
			}

			static Point Rotate(double x, double y, Point c, double cos, double sin)
			{
				double x0 = x - c.X, y0 = y - c.Y;
				return new Point(c.X + x0 * cos - y0 * sin, c.Y + x0 * sin + y0 * cos);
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
					if (geom.GeomType == Geom.Point)
					{
						geom.X *= xScale;
						geom.Y = (geom.Y - yBaseline) * yScale + yBaseline;
					}
					else
					{
						for (int i = 0; i < 4; i++)
						{
							geom.Data[i * 2 + 0] = (geom.Data[i * 2 + 0] * xScale);
							geom.Data[i * 2 + 1] = (geom.Data[i * 2 + 1] - yBaseline) * yScale + yBaseline;
						}
					}
				}
			}
		}

		private static void ApplyCharacterSpacing(Queue<List<IGeomElement>> queue, TextLayoutParams p, List<int> charLineIndexes)
		{
			int q = 0;
			double xOffset = 0;
			double x0 = double.MinValue;
			double x1 = double.MinValue;

			foreach (var geoms in queue)
			{
				var rect = GetRect(geoms);

				if (q == 0)
				{
					x0 = rect.Left;
				}
				else
				{
					x1 = rect.Left;
					xOffset += x1 - x0;
				}

				// 行首重置偏移：只使用 lineIndex 判定
				if (charLineIndexes != null && q > 0 && charLineIndexes[q] != charLineIndexes[q - 1])
				{
					// A new line index resets the offset, so each line's first glyph keeps its x.
					// charLineIndexes needs one entry per glyph.
					xOffset = 0;
				}

				foreach (var geom in geoms)
				{
					if (geom.GeomType == Geom.Point)
					{
						geom.X -= xOffset;
					}
					else
					{
						for (int i = 0; i < 4; i++)
						{
							geom.Data[i * 2 + 0] = (geom.Data[i * 2 + 0] - xOffset);
						}
					}
				}

				// This is the glyph's left edge after its shift, which the next glyph's gap is
				// measured from.
				x0 = rect.Left - xOffset;
				xOffset += p.FontSpacing;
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
			double yOffsetFullLine = rect0.Height * (1 + p.LineSpacingPerc);
			double yScale = p.FontSize / 1000d * p.FontScale;
			// One line-index step: FontSize 5, FontScale 1 and LineSpacingPerc 0.5 give 0.005 * 40
			// * 1.5 = 0.3.
			double yOffsetLine = yScale * 40 * (1 + p.LineSpacingPerc);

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
					if (geom.GeomType == Geom.Point)
					{
						geom.Y = geom.Y + dy;
					}
					else
					{
						for (int q = 0; q < 4; q++)
						{
							geom.Data[q * 2 + 1] = (geom.Data[q * 2 + 1] + dy);
						}
					}
				}
			}
		}

		/// <summary>
		/// 获取边界矩形
		/// </summary>
		private static Rect GetRect(IEnumerable<IGeomElement> geoms)
		{
			// An empty sequence never updates these extremes, so callers should pass at least one
			// element.
			double minX = double.MaxValue, minY = double.MaxValue;
			double maxX = double.MinValue, maxY = double.MinValue;
			int step = 4;

			foreach (var geom in geoms)
			{
				if (geom.GeomType == Geom.Point)
				{
					minX = Math.Min(minX, geom.X);
					minY = Math.Min(minY, geom.Y);
					maxX = Math.Max(maxX, geom.X);
					maxY = Math.Max(maxY, geom.Y);
				}
				else
				{
					for (int i = 0; i < step; i++)
					{
						minX = Math.Min(minX, geom.Data[i * 2 + 0]);
						minY = Math.Min(minY, geom.Data[i * 2 + 1]);
						maxX = Math.Max(maxX, geom.Data[i * 2 + 0]);
						maxY = Math.Max(maxY, geom.Data[i * 2 + 1]);
					}
				}
			}

			return new Rect(new Point(minX, minY), new Point(maxX, maxY));
		}
		#endregion
	}
}
