using CatiaAider.Modules.TextSketchModule.Models;
using System.Collections.Generic;
using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    /// <summary>
    /// 排版引擎接收的完整版配置参数包
    /// </summary>
    public class TextLayoutParams
    {
        public TextArrangement Arrangement { get; set; }
        public double TextSize { get; set; }
        public double TextSpace { get; set; }
        public double LineSpacing { get; set; }
        public TextLineAlignment LineAlignment { get; set; }
        /// <summary>
        /// Stretches the glyphs' height only; 1 keeps the font's proportions.
        /// </summary>
        public double FontScale { get; set; } = 1;
        /// <summary>
        /// Raises every line by one line step.
        /// </summary>
        public bool IsTop { get; set; }
        
        public double CircleRadius { get; set; }
        /// <summary>
        /// Plain doubles with no range check here, so negative values or values beyond 360 pass
        /// through.
        /// </summary>
        public double StartAngleDeg { get; set; }
        public double AngleSpanDeg { get; set; }
        public bool IsConcave { get; set; }

        /// <summary>
        /// Read-only, so consumers cannot add or remove samples through this property.
        /// </summary>
        public IReadOnlyList<CurvePointSample> CurveSamples { get; set; }
    }
}
