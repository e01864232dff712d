namespace CatiaAider.Modules.TextSketchModule.Models
{
    // CATIA p-space이 가진 세 평면의 교차 그리드에서 support 평면 선택으로 남은 축 평면 하나를 UV grid rectangle로 표현한다.
    public readonly record struct GridRect( double MinU, double MinV, double MaxU, double MaxV )
    {
        /// <summary>
        /// Width and Height are plain differences, so a rectangle whose Max is below its Min gives
        /// a negative size rather than being normalized.
        /// </summary>
        public double Width => MaxU - MinU;
        public double Height => MaxV - MinV;

        /// <summary>
        /// Each bound may stick out by up to epsilon and still count as contained, so a child whose
        /// MaxU is 10.00000005 fits inside a parent ending at 10.
        /// </summary>
        public bool Contains( GridRect other, double epsilon = 1e-7 )
        {
            return other.MinU >= MinU - epsilon
                && other.MinV >= MinV - epsilon
                && other.MaxU <= MaxU + epsilon
                && other.MaxV <= MaxV + epsilon;
        }

        /// <summary>
        /// Strict comparisons mean rectangles that only share an edge do not intersect. A
        /// zero-width or zero-height rectangle never intersects anything.
        /// </summary>
        public bool Intersects( GridRect other )
        {
            return MaxU > other.MinU && other.MaxU > MinU
                && MaxV > other.MinV && other.MaxV > MinV;
        }

        /// <summary>
        /// The smallest rectangle holding this one and other grown by offset on every side.
        /// </summary>
        public GridRect Union( GridRect other, double offset )
        {
            return new GridRect( Math.Min( MinU, other.MinU - offset ), Math.Min( MinV, other.MinV - offset ),
                Math.Max( MaxU, other.MaxU + offset ), Math.Max( MaxV, other.MaxV + offset ) );
        }
    }

    // 세션 기준 설정은 preview와 검증에 참조평면 이동 폭을 적용할 수 있게 최종 CATIA 객체와 분리해서 보관한다.
    public sealed class BaseGridSettings
    {
        /// <summary>
        /// The default height is 3.5 / 0.86776, about 4.0334.
        /// </summary>
        private double textHeight = 3.5 / 0.86776;
        private BaseGridLineSide uSide = BaseGridLineSide.Negative;
        private BaseGridEndpoint uEndpoint = BaseGridEndpoint.Minimum;
        private double uEndpointOffset;
        private double uLineOffset;
        private BaseGridLineSide vSide = BaseGridLineSide.Negative;
        private BaseGridEndpoint vEndpoint = BaseGridEndpoint.Minimum;
        private double vEndpointOffset;
        private double vLineOffset;
        private int spacing = 1;
        private double lineWidth;
        private BaseGridCodePosition codePosition = BaseGridCodePosition.Auto;
        private bool createPocket = true;

        public double TextHeight
        {
            get => textHeight;
            set => textHeight = value;
        }

        public BaseGridLineSide USide
        {
            get => uSide;
            set => uSide = value;
        }

        public BaseGridEndpoint UEndpoint
        {
            get => uEndpoint;
            set => uEndpoint = value;
        }

        public double UEndpointOffset
        {
            get => uEndpointOffset;
            set => uEndpointOffset = value;
        }

        public double ULineOffset
        {
            get => uLineOffset;
            set => uLineOffset = value;
        }

        public BaseGridLineSide VSide
        {
            get => vSide;
            set => vSide = value;
        }

        public BaseGridEndpoint VEndpoint
        {
            get => vEndpoint;
            set => vEndpoint = value;
        }

        public double VEndpointOffset
        {
            get => vEndpointOffset;
            set => vEndpointOffset = value;
        }

        public double VLineOffset
        {
            get => vLineOffset;
            set => vLineOffset = value;
        }

        public int Spacing
        {
            get => spacing;
            set => spacing = value;
        }

        public double LineWidth
        {
            get => lineWidth;
            set => lineWidth = value;
        }

        public BaseGridCodePosition CodePosition
        {
            get => codePosition;
            set => codePosition = value;
        }

        public bool CreatePocket
        {
            get => createPocket;
            set => createPocket = value;
        }

        /// <summary>
        /// How the grid lines are laid out; the planner fills the label lists of both axes.
        /// </summary>
        public BaseGridLayoutSettings Layout { get; } = new BaseGridLayoutSettings();

        /// <summary>
        /// Labels of the lines across U (constant U, drawn upright).
        /// </summary>
        public BaseGridAxisSettings VerticalAxis { get; } = new BaseGridAxisSettings();

        /// <summary>
        /// Labels of the lines across V (constant V, drawn level).
        /// </summary>
        public BaseGridAxisSettings HorizontalAxis { get; } = new BaseGridAxisSettings();

        // 폰트별 pocket 적용 여부를 해석한다. single-line 폰트 경로에서는 건너뛴다.
        public bool EffectiveCreatePocket( bool isSingleLineFont ) => !isSingleLineFont && CreatePocket;

        /// <summary>
        /// Only the integers -2 through 2 pass. The default spacing of 1 is inside that range.
        /// </summary>
        public static bool IsAllowedSpacing( int value )
        {
            return value is -2 or -1 or 0 or 1 or 2;
        }
    }

    public sealed record BaseGridSelection( GridSegment3 FirstEdge, GridSegment3 SecondEdge, GridPlane3 SupportPlane );

    public sealed record BaseGridTextMeasurement( int Id, double Width, double Height, double SourceMinU, double SourceMinV );
}
