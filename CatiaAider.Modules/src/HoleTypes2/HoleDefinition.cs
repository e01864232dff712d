/*
 * A mutable description of one hole: its kind, thread, chamfer and taper flags, location,
 * diameter, depth, spacing, pitch and a text. Each value is read and written through a get/set
 * pair that stores it as given, without checks. The location is a float Vector3, while the sizes
 * are doubles. A new instance starts with IsCounterbored true, the other flags false, the numbers
 * zero and the description null.
 */
using System.Numerics;


namespace HoleTypes2
{
    internal class HoleDefinition
    {
        private HoleKind kind;
        private bool threaded;
        private bool chamfered;
        private bool tapered;

        private Vector3 location;
        private double diameter;

        private double depth;

        private double spacing;

        private double pitch;
        private string description;

        /// <summary>
        /// This is the only value that does not start at its type's default.
        /// </summary>
        public bool IsCounterbored { get; set; } = true;

        public HoleKind GetKind()
        {
            return kind;
        }

        public void SetKind(HoleKind value)
        {
            kind = value;
        }

        public bool GetThreaded()
        {
            return threaded;
        }

        public void SetThreaded(bool value)
        {
            threaded = value;
        }

        public bool GetChamfered()
        {
            return chamfered;
        }

        public void SetChamfered(bool value)
        {
            chamfered = value;
        }

        public bool GetTapered()
        {
            return tapered;
        }

        public void SetTapered(bool value)
        {
            tapered = value;
        }

        public Vector3 GetLocation()
        {
            return location;
        }

        public void SetLocation(Vector3 value)
        {
            location = value;
        }

        public double GetDiameter()
        {
            return diameter;
        }

        public void SetDiameter(double value)
        {
            diameter = value;
        }

        public double GetDepth()
        {
            return depth;
        }

        public void SetDepth(double value)
        {
            depth = value;
        }

        public double GetSpacing()
        {
            return spacing;
        }

        public void SetSpacing(double value)
        {
            spacing = value;
        }

        public double GetPitch()
        {
            return pitch;
        }

        public void SetPitch(double value)
        {
            pitch = value;
        }

        public string GetDescription()
        {
            return description;
        }

        public void SetDescription(string value)
        {
            description = value;
        }

        /// <summary>
        /// The nested enum is separate from the HoleKind type used by CreateHolesByEdgeAndFaceImpl.
        /// </summary>
        public enum HoleKind
        {
            Pin,//销孔
            ThroughHole,//通孔
            Thread//螺纹
        }
    }
}
