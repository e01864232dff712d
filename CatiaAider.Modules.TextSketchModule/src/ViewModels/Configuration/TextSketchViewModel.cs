/*
 * Backs the text sketch page. Its properties hold the text, stamp and base-grid settings the
 * panels bind to, and FinalAction builds the five commands that act on them. Text and stamp each
 * get a preview, which turns their elements into one WPF geometry, and a create, which asks for a
 * plane in CATIA and writes the same elements into a new sketch. The base-grid command picks,
 * reads, frames, measures and plans, then shows a modal preview, and it writes to CATIA only when
 * that preview is accepted. The commands stay null until FinalAction has run.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Xaml.Mvvm;
using CatiaAider.Modules.TextSketchModule.Models;
using CatiaAider.Modules.TextSketchModule.Service;
using CatiaAider.Modules.TextSketchModule.Views;
using CatiaInterop.Shared.Interfaces;
using Prism.Commands;
using Prism.Events;
using Point = System.Windows.Point;

namespace CatiaAider.Modules.TextSketchModule.ViewModels.Configuration
{
    /// <summary>
    /// The text sketch page: text and stamps into a sketch of the active part, and the base-grid
    /// labels of a board. Its panels (text, stamp, base grid) share this view model.
    /// </summary>
    public class TextSketchViewModel : MyBindableBase
    {
        /// <summary>
        /// Its App is read again by each create command rather than stored.
        /// </summary>
        private readonly ICatia _catia;
        private Geometry? _textPreview;
        private Geometry? _stampPreview;

        public TextSketchViewModel(IEventAggregator eventAggregator, ICatia catia) : base(eventAggregator)
        {
            _catia = catia;
            ViewName = nameof(TextSketchView);
        }

        /// <summary>
        /// String, smoothing and outline source of the text.
        /// </summary>
        public SketchArgs Args { get; } = new SketchArgs { TargetString = "CatiaAider" };

        /// <summary>
        /// Size (mm), spacing, lines, alignment and arrangement of the text.
        /// </summary>
        public TextLayoutParams Layout { get; } = new TextLayoutParams { TextSize = 5, TextSpace = 0.5, LineSpacing = 0.2, CircleRadius = 30, StartAngleDeg = 150, AngleSpanDeg = 120 };

        public StampArgs Stamp { get; } = new StampArgs();

        /// <summary>
        /// BuildFrame clears and refills this object's VerticalAxis and HorizontalAxis label lists
        /// on every base-grid run, so they describe the last board.
        /// </summary>
        public BaseGridSettings BaseGrid { get; } = new BaseGridSettings();

        /// <summary>
        /// Sorted by family name each time it is read.
        /// </summary>
        public IEnumerable<FontFamily> FontFamilies => Fonts.SystemFontFamilies.OrderBy(f => f.Source);
        /// <summary>
        /// Only its Source is used; the text and base-grid paths each build a new Typeface from it.
        /// </summary>
        public FontFamily FontFamily { get; set; } = new FontFamily("Arial");
        /// <summary>
        /// In degrees; 0 skips the rotation step of TextSketchService.BuildText.
        /// </summary>
        public double RotationAngle { get; set; }
        public bool MirrorHorizontal { get; set; }
        public bool MirrorVertical { get; set; }

        /// <summary>
        /// All values of each enum, in the order of their values, for the panels' choice lists.
        /// </summary>
        public Array Arrangements => Enum.GetValues(typeof(TextArrangement));
        public Array Alignments => Enum.GetValues(typeof(TextLineAlignment));
        public Array StampTypes => Enum.GetValues(typeof(StampType));
        public Array Characteristics => Enum.GetValues(typeof(GdtCharacteristic));
        public Array LineSides => Enum.GetValues(typeof(BaseGridLineSide));
        public Array Endpoints => Enum.GetValues(typeof(BaseGridEndpoint));
        public Array CodePositions => Enum.GetValues(typeof(BaseGridCodePosition));
        public Array LayoutTypes => Enum.GetValues(typeof(BaseGridLayoutType));

        public Geometry? TextPreview
        {
            get => _textPreview;
            set => SetProperty(ref _textPreview, value);
        }

        public Geometry? StampPreview
        {
            get => _stampPreview;
            set => SetProperty(ref _stampPreview, value);
        }

        public DelegateCommand PreviewTextCommand { get; private set; }
        public DelegateCommand CreateTextCommand { get; private set; }
        public DelegateCommand PreviewStampCommand { get; private set; }
        public DelegateCommand CreateStampCommand { get; private set; }
        public DelegateCommand CreateBaseGridCommand { get; private set; }

        public override void FinalAction()
        {
            // Each preview and its create build their elements with the same call, so a preview
            // shows what create writes, apart from the y flip in ToGeometry.
            PreviewTextCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(() => TextPreview = ToGeometry(BuildText())));
            CreateTextCommand = new DelegateCommand(() => ExcuteAction(() => WriteOnPickedPlane(BuildText())));
            PreviewStampCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(() => StampPreview = ToGeometry(StampGeometryBuilder.Build(Stamp))));
            CreateStampCommand = new DelegateCommand(() => ExcuteAction(() => WriteOnPickedPlane(StampGeometryBuilder.Build(Stamp))));
            CreateBaseGridCommand = new DelegateCommand(() => ExcuteAction(CreateBaseGrid));
        }

        private List<IGeomElement> BuildText()
        {
            // The family picker overwrites Args.TargetTypeface on every build, so it wins over any
            // typeface set on Args before.
            Args.TargetTypeface = new Typeface(FontFamily.Source);
            return TextSketchService.BuildText(Args, Layout, RotationAngle, MirrorHorizontal, MirrorVertical).SelectMany(g => g).ToList();
        }

        /// <summary>
        /// ActivePart throws when no part is open, while a cancelled plane pick returns without
        /// writing anything.
        /// </summary>
        private void WriteOnPickedPlane(List<IGeomElement> elements)
        {
            var document = TextSketchService.ActivePart(_catia.App);
            var plane = TextSketchService.Pick(document, "Select a plane or planar face for the sketch", "Plane", "PlanarFace");
            if (plane != null)
                TextSketchService.WriteToSketch(document.Part, plane.Reference, elements);
        }

        /// <summary>
        /// Picks two edges of the board and its support plane, plans the labels, shows the plan
        /// and, when accepted, writes the labels into a sketch on the plane (and pockets them).
        /// </summary>
        private void CreateBaseGrid()
        {
            var document = TextSketchService.ActivePart(_catia.App);
            // A cancelled pick stops the job with SelectionCancelled naming which pick it was. The
            // order matters because BuildFrame takes U from the first edge and V from the second.
            var first = TextSketchService.Pick(document, "Select the first board edge", "Edge") ?? throw new BaseGridPlanningException(BaseGridErrorCode.SelectionCancelled, "firstEdge");
            var second = TextSketchService.Pick(document, "Select the second board edge", "Edge") ?? throw new BaseGridPlanningException(BaseGridErrorCode.SelectionCancelled, "secondEdge");
            var plane = TextSketchService.Pick(document, "Select the support plane", "Plane") ?? throw new BaseGridPlanningException(BaseGridErrorCode.SelectionCancelled, "supportPlane");
            var selection = new BaseGridSelection(BaseGridCatia.ReadEdge(document, first), BaseGridCatia.ReadEdge(document, second), BaseGridCatia.ReadPlane(plane));

            var frame = BaseGridGeometry.BuildFrame(selection, BaseGrid);
            // The settings' spacing steps are a twentieth of the em each (50 outline units).
            var font = new BaseGridFontArgs(new Typeface(FontFamily.Source), BaseGrid.TextHeight, BaseGrid.Spacing * 50, Args.NumberOfPointsPerCBS,
                Args.UseSmoothing, IsSingleLineFont: false, Args.HWnd);
            // One text per grid line, carrying the line's Id; Plan and BaseGridCatia.Create find a
            // line's measurement and elements by that Id.
            var texts = frame.Lines.Select(l => TextSketchService.BuildLabel(l.Id, l.LabelText, font)).ToList();
            var result = BaseGridLabelPlanner.Plan(frame, BaseGrid, texts.Select(t => t.Measurement).ToList());

            // True for any Chinese UI culture, for example zh-CN or zh-TW.
            var isCnUI = CultureInfo.CurrentUICulture.Name.StartsWith("zh");
            // Each grid line is drawn across the whole board for the preview only. For example, a
            // U line at 200 on a board with V from 0 to 500 goes from (200, 0) to (200, 500).
            // These lines are never passed to Create.
            var lines = frame.Lines.Select(l => (IGeomElement)new PolyLine(
                new Point(l.Axis == BaseGridLineAxis.U ? l.Coordinate : frame.Bounds.MinU, l.Axis == BaseGridLineAxis.U ? frame.Bounds.MinV : l.Coordinate),
                new Point(l.Axis == BaseGridLineAxis.U ? l.Coordinate : frame.Bounds.MaxU, l.Axis == BaseGridLineAxis.U ? frame.Bounds.MaxV : l.Coordinate))).ToList();
            // When there is no current Application the owner is null and the dialog has no owner.
            var preview = new BaseGridPreviewWindow
            {
                DataContext = new BaseGridPreviewViewModel(BaseGrid, font.IsSingleLineFont, lines, texts, result, isCnUI),
                Owner = Application.Current?.MainWindow
            };
            // Closing the dialog any way other than accepting writes nothing. The pocket flag uses
            // the font's single-line flag, which is always false here.
            if (preview.ShowDialog() == true)
                BaseGridCatia.Create(document, plane.Reference, result.RequirePlan(), texts, BaseGrid.EffectiveCreatePocket(font.IsSingleLineFont));
        }

        /// <summary>
        /// The elements as one geometry for the preview (y up turned to the screen's y down).
        /// </summary>
        private static Geometry ToGeometry(IEnumerable<IGeomElement> elements)
        {
            var geometry = new PathGeometry();
            foreach (var element in elements)
            {
                // Each element becomes one open figure from its first point through the rest, so
                // an outline is closed only when its last point repeats the first.
                var figure = new PathFigure { StartPoint = Flip(element.Points[0]) };
                figure.Segments.Add(new PolyLineSegment(element.Points.Skip(1).Select(Flip), true));
                geometry.Figures.Add(figure);
            }
            return geometry;

            // Only y is negated: (3, 5) becomes (3, -5), so text that rises in the sketch also
            // rises on the screen, whose y grows downward.
            static Point Flip(Point p) => new Point(p.X, -p.Y);
        }
    }
}
