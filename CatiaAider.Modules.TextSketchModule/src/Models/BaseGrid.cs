/*
 * Defines four immutable value types for placing labels on a base grid. A label layout holds a
 * label's text, its placed and preferred rectangles, its side and endpoint, and three coordinates.
 * A plan pairs a frame with a list of layouts. A candidate wraps one layout with its board and
 * collision results. A failure collects the candidates tried for one label and turns them into a
 * message. Equality compares every field, but lists are compared by the list object's own Equals
 * rather than element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CatiaAider.Modules.TextSketchModule.Models
{
    /// <summary>
    /// One label's placement. Every field is readonly and set once, either by a constructor, by the
    /// private copy constructor behind Clone, or by an init accessor in an object initializer.
    /// </summary>
    public sealed class BaseGridLabelLayout : IEquatable<BaseGridLabelLayout>
    {
        private readonly int _id;

        private readonly string _text;

        private readonly GridRect _bounds;

        private readonly BaseGridLineSide _side;

        private readonly BaseGridEndpoint _endpoint;

        private readonly double _sourceMinU;

        private readonly double _sourceMinV;

        /// <summary>
        /// Holds the same rectangle as Bounds unless the nine-argument constructor is given a
        /// different one. BaseGridLabelCandidate exposes this as the rectangle before correction.
        /// </summary>
        private readonly GridRect _preferredBounds;

        /// <summary>
        /// Takes SourceMinV as its default when the seven-argument constructor is used.
        /// </summary>
        private readonly double _avoidanceV;

        /// <summary>
        /// Takes every value, so this is the only public way to make PreferredBounds differ from
        /// Bounds, or AvoidanceV differ from SourceMinV. Parameter names match the property names
        /// and the Deconstruct order.
        /// </summary>
        public BaseGridLabelLayout(
            int Id,
            string Text,
            GridRect Bounds,
            BaseGridLineSide Side,
            BaseGridEndpoint Endpoint,
            double SourceMinU,
            double SourceMinV,
            GridRect PreferredBounds,
            double AvoidanceV)
        {
            _id = Id;
            _text = Text;
            _bounds = Bounds;
            _side = Side;
            _endpoint = Endpoint;
            _sourceMinU = SourceMinU;
            _sourceMinV = SourceMinV;
            _preferredBounds = PreferredBounds;
            _avoidanceV = AvoidanceV;
        }

        /// <summary>
        /// Passes bounds twice and sourceMinV twice. For example, (1, "A", r, side, end, 2.0, 5.0)
        /// yields PreferredBounds r and AvoidanceV 5.0, which describes a label that was never
        /// moved.
        /// </summary>
        public BaseGridLabelLayout(
            int id,
            string text,
            GridRect bounds,
            BaseGridLineSide side,
            BaseGridEndpoint endpoint,
            double sourceMinU,
            double sourceMinV)
            : this(id, text, bounds, side, endpoint, sourceMinU, sourceMinV, bounds, sourceMinV)
        {
        }

        /// <summary>
        /// Every Equals compares this first. The class is sealed, so any non-null other that
        /// reaches the typed Equals reports the same type and the check passes.
        /// </summary>
        private Type EqualityContract => typeof(BaseGridLabelLayout);

        /// <summary>
        /// Each init accessor writes the readonly field, so an object initializer overrides the
        /// constructor value. For example, new BaseGridLabelLayout(...) { Id = 7 } ends with Id 7.
        /// After construction the value cannot change.
        /// </summary>
        public int Id
        {
            get => _id;
            init => _id = value;
        }

        public string Text
        {
            get => _text;
            init => _text = value;
        }

        public GridRect Bounds
        {
            get => _bounds;
            init => _bounds = value;
        }

        public BaseGridLineSide Side
        {
            get => _side;
            init => _side = value;
        }

        public BaseGridEndpoint Endpoint
        {
            get => _endpoint;
            init => _endpoint = value;
        }

        public double SourceMinU
        {
            get => _sourceMinU;
            init => _sourceMinU = value;
        }

        public double SourceMinV
        {
            get => _sourceMinV;
            init => _sourceMinV = value;
        }

        public GridRect PreferredBounds
        {
            get => _preferredBounds;
            init => _preferredBounds = value;
        }

        public double AvoidanceV
        {
            get => _avoidanceV;
            init => _avoidanceV = value;
        }

        /// <summary>
        /// Produces text such as "BaseGridLabelLayout { Id = 3, Text = A, Bounds = ..., AvoidanceV
        /// = 2.5 }". PrintMembers always returns true, so the space before the closing brace is
        /// always added.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BaseGridLabelLayout");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(" ");
            }
            stringBuilder.Append("}");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Uses the StringBuilder.Append overloads. Doubles are formatted with the current culture,
        /// so 2.5 may print as 2,5, and a null Text appends nothing after "Text = ".
        /// </summary>
        private bool PrintMembers(StringBuilder builder)
        {
            builder.Append("Id = ");
            builder.Append(_id);
            builder.Append(", Text = ");
            builder.Append((object)_text);
            builder.Append(", Bounds = ");
            builder.Append(_bounds);
            builder.Append(", Side = ");
            builder.Append(_side);
            builder.Append(", Endpoint = ");
            builder.Append(_endpoint);
            builder.Append(", SourceMinU = ");
            builder.Append(_sourceMinU);
            builder.Append(", SourceMinV = ");
            builder.Append(_sourceMinV);
            builder.Append(", PreferredBounds = ");
            builder.Append(_preferredBounds);
            builder.Append(", AvoidanceV = ");
            builder.Append(_avoidanceV);
            return true;
        }

        /// <summary>
        /// Defined through == so the two operators can never disagree.
        /// </summary>
        public static bool operator !=(BaseGridLabelLayout left, BaseGridLabelLayout right) => !(left == right);

        /// <summary>
        /// Two nulls are equal. A null left side with a non-null right is unequal. Otherwise the
        /// typed Equals decides, so a null right side gives false.
        /// </summary>
        public static bool operator ==(BaseGridLabelLayout left, BaseGridLabelLayout right) => (object)left == right || ((object)left != null && left.Equals(right));

        /// <summary>
        /// Mixes the type's hash and every field's hash in the same order that Equals compares
        /// them, multiplying by -1521134295 between steps. Objects that are equal therefore hash
        /// alike, which keeps them usable as dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return ((((((((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 + _id.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_text)) * -1521134295 + EqualityComparer<GridRect>.Default.GetHashCode(_bounds)) * -1521134295 + EqualityComparer<BaseGridLineSide>.Default.GetHashCode(_side)) * -1521134295 + EqualityComparer<BaseGridEndpoint>.Default.GetHashCode(_endpoint)) * -1521134295 + _sourceMinU.GetHashCode()) * -1521134295 + _sourceMinV.GetHashCode()) * -1521134295 + EqualityComparer<GridRect>.Default.GetHashCode(_preferredBounds)) * -1521134295 + _avoidanceV.GetHashCode();
        }

        /// <summary>
        /// The first == compares object references, because obj is typed object. The pattern match
        /// then hands any BaseGridLabelLayout to the value comparison.
        /// </summary>
        public override bool Equals(object obj) => this == obj || (obj is BaseGridLabelLayout baseGridLabelLayout && this == baseGridLabelLayout);

        /// <summary>
        /// Strings compare ordinally. Doubles compare with Double.Equals, so two NaN values count
        /// as equal even though NaN == NaN is false.
        /// </summary>
        public bool Equals(BaseGridLabelLayout other) => (object)this == other || ((object)other != null && this.EqualityContract == other.EqualityContract && EqualityComparer<int>.Default.Equals(_id, other._id) && EqualityComparer<string>.Default.Equals(_text, other._text) && EqualityComparer<GridRect>.Default.Equals(_bounds, other._bounds) && EqualityComparer<BaseGridLineSide>.Default.Equals(_side, other._side) && EqualityComparer<BaseGridEndpoint>.Default.Equals(_endpoint, other._endpoint) && EqualityComparer<double>.Default.Equals(_sourceMinU, other._sourceMinU) && EqualityComparer<double>.Default.Equals(_sourceMinV, other._sourceMinV) && EqualityComparer<GridRect>.Default.Equals(_preferredBounds, other._preferredBounds) && EqualityComparer<double>.Default.Equals(_avoidanceV, other._avoidanceV));

        /// <summary>
        /// Makes a shallow copy. Every field here is a value or a string, so the copy shares
        /// nothing that could change.
        /// </summary>
        public BaseGridLabelLayout Clone() => new BaseGridLabelLayout(this);

        private BaseGridLabelLayout(BaseGridLabelLayout original)
        {
            _id = original._id;
            _text = original._text;
            _bounds = original._bounds;
            _side = original._side;
            _endpoint = original._endpoint;
            _sourceMinU = original._sourceMinU;
            _sourceMinV = original._sourceMinV;
            _preferredBounds = original._preferredBounds;
            _avoidanceV = original._avoidanceV;
        }

        /// <summary>
        /// Allows var (id, text, bounds, side, endpoint, minU, minV, preferred, avoidV) = layout,
        /// with outputs in constructor order.
        /// </summary>
        public void Deconstruct(
            out int Id,
            out string Text,
            out GridRect Bounds,
            out BaseGridLineSide Side,
            out BaseGridEndpoint Endpoint,
            out double SourceMinU,
            out double SourceMinV,
            out GridRect PreferredBounds,
            out double AvoidanceV)
        {
            Id = _id;
            Text = _text;
            Bounds = _bounds;
            Side = _side;
            Endpoint = _endpoint;
            SourceMinU = _sourceMinU;
            SourceMinV = _sourceMinV;
            PreferredBounds = _preferredBounds;
            AvoidanceV = _avoidanceV;
        }
    }

    /// <summary>
    /// Pairs a frame with the label layouts that go with it. It follows the same equality,
    /// ToString, Clone and Deconstruct pattern as the layout.
    /// </summary>
    public sealed class BaseGridPlan : IEquatable<BaseGridPlan>
    {
        private readonly BaseGridFrame _frame;

        /// <summary>
        /// Stored exactly as passed, not copied. If the caller keeps a mutable list behind this
        /// interface, later changes to that list show through Labels.
        /// </summary>
        private readonly IReadOnlyList<BaseGridLabelLayout> _labels;

        public BaseGridPlan(BaseGridFrame Frame, IReadOnlyList<BaseGridLabelLayout> Labels)
        {
            _frame = Frame;
            _labels = Labels;
        }

        private Type EqualityContract => typeof(BaseGridPlan);

        public BaseGridFrame Frame
        {
            get => _frame;
            init => _frame = value;
        }

        public IReadOnlyList<BaseGridLabelLayout> Labels
        {
            get => _labels;
            init => _labels = value;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BaseGridPlan");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(" ");
            }
            stringBuilder.Append("}");
            return stringBuilder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
            builder.Append("Frame = ");
            builder.Append(_frame);
            builder.Append(", Labels = ");
            // Appends the list object's own ToString. For arrays and List<T> that is the type
            // name, not the layouts inside.
            builder.Append(_labels);
            return true;
        }

        public static bool operator !=(BaseGridPlan left, BaseGridPlan right) => !(left == right);

        public static bool operator ==(BaseGridPlan left, BaseGridPlan right) => (object)left == right || ((object)left != null && left.Equals(right));

        /// <summary>
        /// Hashes the list through its own GetHashCode, so for arrays and List&lt;T&gt; two plans
        /// with equal contents in separate lists usually hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            return ((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295) + EqualityComparer<BaseGridFrame>.Default.GetHashCode(_frame)) * -1521134295 + EqualityComparer<IReadOnlyList<BaseGridLabelLayout>>.Default.GetHashCode(_labels);
        }

        public override bool Equals(object obj) => this == obj || (obj is BaseGridPlan baseGridPlan && this == baseGridPlan);

        /// <summary>
        /// Labels are compared by the list's Equals. Two plans built from separate arrays holding
        /// equal layouts are unequal, while two plans sharing one list instance are equal.
        /// </summary>
        public bool Equals(BaseGridPlan other) => (object)this == other || ((object)other != null && this.EqualityContract == other.EqualityContract && EqualityComparer<BaseGridFrame>.Default.Equals(_frame, other._frame) && EqualityComparer<IReadOnlyList<BaseGridLabelLayout>>.Default.Equals(_labels, other._labels));

        /// <summary>
        /// Makes a shallow copy, so the clone shares the same frame and the same label list
        /// instance.
        /// </summary>
        public BaseGridPlan Clone() => new BaseGridPlan(this);

        private BaseGridPlan(BaseGridPlan original)
        {
            _frame = original._frame;
            _labels = original._labels;
        }

        public void Deconstruct(out BaseGridFrame Frame, out IReadOnlyList<BaseGridLabelLayout> Labels)
        {
            Frame = _frame;
            Labels = _labels;
        }
    }

    /// <summary>
    /// One attempted position for a label, together with the checks it was put through. IsValid
    /// combines those checks into accept or refuse.
    /// </summary>
    public sealed class BaseGridLabelCandidate : IEquatable<BaseGridLabelCandidate>
    {
        private readonly BaseGridLabelLayout _layout;

        /// <summary>
        /// Set when the layout's bounds fall outside the board. It blocks validity on its own, even
        /// when both collision lists are empty.
        /// </summary>
        private readonly bool _isOutsideBoard;

        /// <summary>
        /// Ids of the grid lines this layout's bounds collide with. An empty list means no line
        /// collision.
        /// </summary>
        private readonly IReadOnlyList<int> _collidingLineIds;

        /// <summary>
        /// Ids of labels this layout overlaps. An empty list means no label collision.
        /// </summary>
        private readonly IReadOnlyList<int> _collidingLabelIds;

        public BaseGridLabelCandidate(
            BaseGridLabelLayout Layout,
            bool IsOutsideBoard,
            IReadOnlyList<int> CollidingLineIds,
            IReadOnlyList<int> CollidingLabelIds)
        {
            _layout = Layout;
            _isOutsideBoard = IsOutsideBoard;
            _collidingLineIds = CollidingLineIds;
            _collidingLabelIds = CollidingLabelIds;
        }

        private Type EqualityContract => typeof(BaseGridLabelCandidate);

        /// <summary>
        /// Inside the board and clear of every line and placed label.
        /// </summary>
        public bool IsValid => !_isOutsideBoard && _collidingLineIds.Count == 0 && _collidingLabelIds.Count == 0;

        /// <summary>
        /// The label this candidate places.
        /// </summary>
        public BaseGridLabelLayout Input => _layout;

        /// <summary>
        /// Where the settings wanted the label, and where this candidate puts it.
        /// </summary>
        public GridRect TextBoundsBeforeCorrection => _layout.PreferredBounds;
        public GridRect TextBoundsAfterCorrection => _layout.Bounds;

        /// <summary>
        /// Returns the same reference as Input. The two names exist side by side, and either one
        /// feeds GetDescription through Layout.
        /// </summary>
        public BaseGridLabelLayout Layout
        {
            get => _layout;
            init => _layout = value;
        }

        public bool IsOutsideBoard
        {
            get => _isOutsideBoard;
            init => _isOutsideBoard = value;
        }

        public IReadOnlyList<int> CollidingLineIds
        {
            get => _collidingLineIds;
            init => _collidingLineIds = value;
        }

        public IReadOnlyList<int> CollidingLabelIds
        {
            get => _collidingLabelIds;
            init => _collidingLabelIds = value;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BaseGridLabelCandidate");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(" ");
            }
            stringBuilder.Append("}");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// The collision lists are appended with their own ToString, which for arrays and
        /// List&lt;T&gt; is the type name, not the ids.
        /// </summary>
        private bool PrintMembers(StringBuilder builder)
        {
            builder.Append("Layout = ");
            builder.Append(_layout);
            builder.Append(", IsOutsideBoard = ");
            builder.Append(_isOutsideBoard);
            builder.Append(", CollidingLineIds = ");
            builder.Append(_collidingLineIds);
            builder.Append(", CollidingLabelIds = ");
            builder.Append(_collidingLabelIds);
            return true;
        }

        public static bool operator !=(BaseGridLabelCandidate left, BaseGridLabelCandidate right) => !(left == right);

        public static bool operator ==(BaseGridLabelCandidate left, BaseGridLabelCandidate right) => (object)left == right || ((object)left != null && left.Equals(right));

        public override int GetHashCode()
        {
            return ((((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295) + EqualityComparer<BaseGridLabelLayout>.Default.GetHashCode(_layout)) * -1521134295 + _isOutsideBoard.GetHashCode()) * -1521134295 + EqualityComparer<IReadOnlyList<int>>.Default.GetHashCode(_collidingLineIds)) * -1521134295 + EqualityComparer<IReadOnlyList<int>>.Default.GetHashCode(_collidingLabelIds);
        }

        public override bool Equals(object obj) => this == obj || (obj is BaseGridLabelCandidate baseGridLabelCandidate && this == baseGridLabelCandidate);

        /// <summary>
        /// The layout is compared by value through BaseGridLabelLayout.Equals. The id lists are
        /// compared by the list's Equals, so equal ids held in separate arrays make the candidates
        /// unequal.
        /// </summary>
        public bool Equals(BaseGridLabelCandidate other) => (object)this == other || ((object)other != null && this.EqualityContract == other.EqualityContract && EqualityComparer<BaseGridLabelLayout>.Default.Equals(_layout, other._layout) && EqualityComparer<bool>.Default.Equals(_isOutsideBoard, other._isOutsideBoard) && EqualityComparer<IReadOnlyList<int>>.Default.Equals(_collidingLineIds, other._collidingLineIds) && EqualityComparer<IReadOnlyList<int>>.Default.Equals(_collidingLabelIds, other._collidingLabelIds));

        /// <summary>
        /// Makes a shallow copy. The clone shares the layout and both id lists.
        /// </summary>
        public BaseGridLabelCandidate Clone() => new BaseGridLabelCandidate(this);

        private BaseGridLabelCandidate(BaseGridLabelCandidate original)
        {
            _layout = original._layout;
            _isOutsideBoard = original._isOutsideBoard;
            _collidingLineIds = original._collidingLineIds;
            _collidingLabelIds = original._collidingLabelIds;
        }

        public void Deconstruct(
            out BaseGridLabelLayout Layout,
            out bool IsOutsideBoard,
            out IReadOnlyList<int> CollidingLineIds,
            out IReadOnlyList<int> CollidingLabelIds)
        {
            Layout = _layout;
            IsOutsideBoard = _isOutsideBoard;
            CollidingLineIds = _collidingLineIds;
            CollidingLabelIds = _collidingLabelIds;
        }
    }

    /// <summary>
    /// Records that a label could not be placed: its id, its text, and every candidate that was
    /// tried.
    /// </summary>
    public sealed class BaseGridLabelFailure : IEquatable<BaseGridLabelFailure>
    {
        private readonly int _id;

        private readonly string _text;

        private readonly IReadOnlyList<BaseGridLabelCandidate> _candidates;

        /// <summary>
        /// No failure: every label was placed. It holds the shared empty array, so only this
        /// value equals it.
        /// </summary>
        public static BaseGridLabelFailure None { get; } = new(0, string.Empty, Array.Empty<BaseGridLabelCandidate>());

        /// <summary>
        /// The label and, per candidate tried, why it was refused.
        /// </summary>
        public string GetDescription()
        {
            // Opens with the id, the quoted text and the candidate count. With no candidates, only
            // this header is returned, for example Label 0 "" does not fit (0 candidate(s)).
            var builder = new StringBuilder($"Label {_id} \"{_text}\" does not fit ({_candidates.Count} candidate(s))");
            // Appends one segment per candidate, in list order, so the message follows the order
            // of the list passed in.
            foreach (var candidate in _candidates)
            {
                builder.Append($"; {candidate.Layout.Side}/{candidate.Layout.Endpoint}:");
                if (candidate.IsOutsideBoard) builder.Append(" outside the board");
                if (candidate.CollidingLineIds.Count > 0) builder.Append(" crosses line(s) ").Append(string.Join(",", candidate.CollidingLineIds));
                if (candidate.CollidingLabelIds.Count > 0) builder.Append(" overlaps label(s) ").Append(string.Join(",", candidate.CollidingLabelIds));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Stores the candidate list as passed. GetDescription and equality both read this same
        /// instance.
        /// </summary>
        public BaseGridLabelFailure(int Id, string Text, IReadOnlyList<BaseGridLabelCandidate> Candidates)
        {
            _id = Id;
            _text = Text;
            _candidates = Candidates;
        }

        private Type EqualityContract => typeof(BaseGridLabelFailure);

        public int Id
        {
            get => _id;
            init => _id = value;
        }

        public string Text
        {
            get => _text;
            init => _text = value;
        }

        public IReadOnlyList<BaseGridLabelCandidate> Candidates
        {
            get => _candidates;
            init => _candidates = value;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BaseGridLabelFailure");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(" ");
            }
            stringBuilder.Append("}");
            return stringBuilder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
            builder.Append("Id = ");
            builder.Append(_id);
            builder.Append(", Text = ");
            builder.Append((object)_text);
            builder.Append(", Candidates = ");
            builder.Append(_candidates);
            return true;
        }

        public static bool operator !=(BaseGridLabelFailure left, BaseGridLabelFailure right) => !(left == right);

        public static bool operator ==(BaseGridLabelFailure left, BaseGridLabelFailure right) => (object)left == right || ((object)left != null && left.Equals(right));

        public override int GetHashCode()
        {
            // Hashes the id, the text and the candidate list reference in the same order as
            // Equals, with the list going through its own GetHashCode.
            return ((((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295) + _id.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_text)) * -1521134295) + EqualityComparer<IReadOnlyList<BaseGridLabelCandidate>>.Default.GetHashCode(_candidates);
        }

        public override bool Equals(object obj) => this == obj || (obj is BaseGridLabelFailure baseGridLabelFailure && this == baseGridLabelFailure);

        /// <summary>
        /// The candidate list is compared with the list's own Equals, not element by element, so
        /// separate lists of identical candidates make two failures unequal.
        /// </summary>
        public bool Equals(BaseGridLabelFailure other) => (object)this == other || ((object)other != null && this.EqualityContract == other.EqualityContract && EqualityComparer<int>.Default.Equals(_id, other._id) && EqualityComparer<string>.Default.Equals(_text, other._text) && EqualityComparer<IReadOnlyList<BaseGridLabelCandidate>>.Default.Equals(_candidates, other._candidates));

        /// <summary>
        /// Makes a shallow copy that shares the candidate list with the original.
        /// </summary>
        public BaseGridLabelFailure Clone() => new BaseGridLabelFailure(this);

        private BaseGridLabelFailure(BaseGridLabelFailure original)
        {
            _id = original._id;
            _text = original._text;
            _candidates = original._candidates;
        }

        /// <summary>
        /// Allows var (id, text, candidates) = failure. The outputs come in constructor order and
        /// are the stored references.
        /// </summary>
        public void Deconstruct(out int Id, out string Text, out IReadOnlyList<BaseGridLabelCandidate> Candidates)
        {
            Id = _id;
            Text = _text;
            Candidates = _candidates;
        }
    }
}
