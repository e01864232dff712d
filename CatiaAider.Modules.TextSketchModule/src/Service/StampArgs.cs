/*
 * Carries the settings for one stamp: its kind and characteristic, the texts, the frame and text
 * sizes, the rotation, the font, and how curves are sampled and smoothed. The tolerance, value and
 * datum strings have no initializer and start null; every other property has a default.
 */
using System;
using System.Windows.Media;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    public class StampArgs
    {
        public StampType Type { get; set; } =
            StampType.Linear;

        public GdtCharacteristic Characteristic { get; set; } =
            GdtCharacteristic.Straightness;

        public string ToleranceText { get; set; }

        public bool UseDiameterPrefix { get; set; } = true;

        /// <summary>
        /// Each datum starts null until it is set.
        /// </summary>
        public string DatumA { get; set; }
        public string DatumB { get; set; }
        public string DatumC { get; set; }

        public string Text { get; set; } = "Text";

        public string ValueText { get; set; }

        public string ValueText2 { get; set; }

        public double TextHeight { get; set; } = 3;

        public double FrameHeight { get; set; } = 7;

        public double SidePadding { get; set; } = 1;

        public double ClearanceWidth { get; set; } = 0.5;

        public double ClearanceHeight { get; set; } = 0.5;

        public double RotationAngleDeg { get; set; } = 0;

        /// <summary>
        /// The default typeface is Arial Narrow, with no style or weight given.
        /// </summary>
        public Typeface Typeface { get; set; } =
            new Typeface("Arial Narrow");

        public bool IsSingleLineFont { get; set; } = true;

        public double CharSpacing { get; set; } = 50; // manually adjust spacing between characters

        public int PointsPerSpline { get; set; } = 3;

        public bool UseSmoothing { get; set; } = true;
    }
}
