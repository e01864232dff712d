/*
 * Draws five random right-angled traces from the area's edges toward its centre and grows them in
 * turn. A glowing core flashes twice at the centre. Each trace is then hidden again while a
 * glowing pulse runs back along it. Setup builds each path with BuildPath, measures it and stores
 * a Trace record. StepFrame derives every visual from t and these records, placing the pulse by
 * arc length through PositionAt. Trace i starts growing at i*120 ms and retracting at
 * RevealStartMs + i*70 ms.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CatiaAider.UserControls;

namespace CatiaAider.UserControls;

public class CircuitPulseFx : OpeningFxBase
{
    private const int    LineCount      = 5;
    private const double StrokeThick    = 2.0;
    private const double GrowMs         = 700;
    private const double GrowStaggerMs  = 120;
    private const double DieMs          = 480;
    private const double DieStaggerMs   = 70;
    private const double StepMin        = 18;
    private const double StepMax        = 48;

    /// <summary>
    /// Len is the path length in pixels and DashMax is half of it. BirthMs and DieAtMs start growth
    /// and retraction. Dead marks a retracted trace that StepFrame skips.
    /// </summary>
    private sealed class Trace
    {
        public Polyline Line = null!;
        public Point[]  Pts  = null!;
        public double Len, DashMax;
        public double BirthMs, DieAtMs;
        public Rectangle Pulse = null!;
        public bool Dead;
    }

    private readonly List<Trace> _traces = new();
    private Ellipse _core = null!;

    protected override int RevealStartMs => 1100;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.CenterOut;

    protected override void Setup(double w, double h)
    {
        for (int i = 0; i < LineCount; i++)
        {
            var pts = BuildPath(w, h);
            var line = new Polyline
            {
                Points = new PointCollection(pts),
                Stroke = GetSolidBrush(Amber),
                StrokeThickness = StrokeThick,
            };
            // Total path length for dashing
            double total = 0;
            for (int p = 1; p < pts.Length; p++) total += Dist(pts[p - 1], pts[p]);
            // WPF measures dashes and offsets in multiples of the stroke thickness, and 2.0 is
            // StrokeThick's value, so each dash and each gap spans the whole path in pixels. An
            // offset of DashMax puts the gap over the path, hiding it.
            double dashMax = total / 2.0;
            line.StrokeDashArray = new DoubleCollection { dashMax, dashMax };
            line.StrokeDashOffset = dashMax;
            Children.Add(line);

            var pulse = MakeRect(7, GetGlowBrush(BrightGold), 0);

            _traces.Add(new Trace
            {
                Line = line, Pts = pts, Len = total, DashMax = dashMax,
                BirthMs = i * GrowStaggerMs,
                DieAtMs = RevealStartMs + i * DieStaggerMs,
                Pulse   = pulse,
            });
        }

        _core = new Ellipse
        {
            Width = 16, Height = 16, Fill = GetGlowBrush(BrightGold), Opacity = 0,
        };
        Canvas.SetLeft(_core, w / 2 - 8);
        Canvas.SetTop(_core, h / 2 - 8);
        Children.Add(_core);
    }

    private Point[] BuildPath(double w, double h)
    {
        double cx = w / 2, cy = h / 2;
        var pts = new List<Point>();

        switch (Rand.Next(4))
        {
            case 0: pts.Add(new Point(Rand.NextDouble() * w, 0)); break;
            case 1: pts.Add(new Point(w, Rand.NextDouble() * h)); break;
            case 2: pts.Add(new Point(Rand.NextDouble() * w, h)); break;
            default: pts.Add(new Point(0, Rand.NextDouble() * h)); break;
        }

        var cur = pts[0];
        bool axis = Rand.NextDouble() < 0.5;
        int guard = 0;
        while ((Math.Abs(cur.X - cx) > 24 || Math.Abs(cur.Y - cy) > 24) && guard++ < 40)
        {
            // Each step moves 18 to 48 px along one axis, clamped so it never overshoots the
            // centre, and the axis alternates. An already aligned axis gives a zero move and a
            // repeated point.
            double step = StepMin + Rand.NextDouble() * (StepMax - StepMin);
            double nx = cur.X, ny = cur.Y;
            if (axis)
                nx += Math.Clamp(cx - cur.X, -step, step);
            else
                ny += Math.Clamp(cy - cur.Y, -step, step);
            cur = new Point(nx, ny);
            pts.Add(cur);
            axis = !axis;
        }
        // The path always ends within 5 px of the centre, so it has at least two points even when
        // the loop never runs.
        pts.Add(new Point(cx + (Rand.NextDouble() * 10 - 5), cy + (Rand.NextDouble() * 10 - 5)));
        return pts.ToArray();
    }

    private static double Dist(Point a, Point b)
        => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));

    /// <summary>Point at normalised arc-length distance f along the polyline.</summary>
    private static Point PositionAt(Trace tr, double f)
    {
        // For example, segments of 30 and 50 px with f = 0.5 give a target of 40, landing 0.2 of
        // the way along the second. Zero-length segments give u = 0, and rounding past the end
        // falls back to the last point.
        double trg = tr.Len * Math.Clamp(f, 0, 1);
        double acc = 0;
        for (int k = 1; k < tr.Pts.Length; k++)
        {
            double seg = Dist(tr.Pts[k - 1], tr.Pts[k]);
            if (acc + seg >= trg)
            {
                double u = seg <= 0 ? 0 : (trg - acc) / seg;
                return new Point(
                    tr.Pts[k - 1].X + (tr.Pts[k].X - tr.Pts[k - 1].X) * u,
                    tr.Pts[k - 1].Y + (tr.Pts[k].Y - tr.Pts[k - 1].Y) * u);
            }
            acc += seg;
        }
        return tr.Pts[^1];
    }

    protected override void StepFrame(double t, double dt)
    {
        double f = 0;
        const double d = 130;
        // The two flashes, at 860 and 990 ms, each decay with a 100 ms time constant. They add and
        // are capped at 1.
        if (t >= 860) f += Math.Exp(-(t - 860) / 100);
        if (t >= 860 + d) f += Math.Exp(-(t - (860 + d)) / 100);
        _core.Opacity = Math.Min(1, f);

        foreach (var tr in _traces)
        {
            if (tr.Dead) continue;
            double growT = Math.Clamp((t - tr.BirthMs) / GrowMs, 0, 1);
            // Quadratic ease-out: at growT 0.5, extF is 0.75, leaving the offset at a quarter of
            // DashMax.
            double extF  = 1 - Math.Pow(1 - growT, 2);
            double offset = tr.DashMax * (1 - extF);

            double age = t - tr.DieAtMs;
            if (age >= 0)
            {
                double dieT = Math.Clamp(age / DieMs, 0, 1);
                // With these constants every trace is fully grown before its DieAtMs, so adding
                // dieT moves the offset from 0 back to DashMax.
                offset = tr.DashMax * (1 - extF + dieT);
                tr.Pulse.Opacity = dieT < 1 ? 0.9 * (1 - dieT * 0.4) : 0;
                // The pulse starts at the centre end and reaches the edge start as dieT reaches 1,
                // dimming from 0.9 to 0.54.
                var p = PositionAt(tr, 1 - dieT);
                Canvas.SetLeft(tr.Pulse, p.X - tr.Pulse.Width / 2);
                Canvas.SetTop(tr.Pulse, p.Y - tr.Pulse.Height / 2);
                if (dieT >= 1)
                {
                    tr.Dead = true;
                    tr.Line.Opacity = 0;
                    tr.Pulse.Opacity = 0;
                    continue;
                }
            }
            tr.Line.StrokeDashOffset = offset;
        }
    }

    protected override void OnFinish() => _traces.Clear();
}
