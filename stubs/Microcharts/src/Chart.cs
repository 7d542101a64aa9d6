// Stand-in for Microcharts (not served here): ChartEntry and the bar and line charts, holding what
// the app sets on them. Only the members the app calls; this host has no renderer to draw them
// (see ChartView).
using SkiaSharp;
using System.Collections.Generic;

namespace Microcharts
{
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public SKColor Color { get; set; }
    }

    public enum LineMode
    {
        Straight
    }

    /// <summary>
    /// A chart of entries scaled up to MaxValue, drawn as far as AnimationProgress (0..1) goes.
    /// </summary>
    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; }

        public float MaxValue { get; set; }

        public float LabelTextSize { get; set; }

        public SKColor BackgroundColor { get; set; }

        public float AnimationProgress { get; set; }

        public bool ShowYAxisLines { get; set; }
    }

    public abstract class PointChart : Chart
    {
        public float PointSize { get; set; }
    }

    public class BarChart : PointChart
    {
    }

    public class LineChart : PointChart
    {
        public LineMode LineMode { get; set; }
    }
}
