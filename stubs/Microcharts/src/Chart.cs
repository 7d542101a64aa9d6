// Stand-in for Microcharts (not served here): ChartEntry, the bar and line charts drawn with
// SkiaSharp. Only the members the app calls.
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microcharts
{
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public SKColor Color { get; set; } = SKColors.Black;
    }

    public enum LineMode
    {
        None,
        Spline,
        Straight
    }

    /// <summary>
    /// A chart of entries scaled between MinValue and MaxValue (the largest entry unless set),
    /// drawn as far as AnimationProgress (0..1) goes.
    /// </summary>
    public abstract class Chart
    {
        private float? _maxValue;

        public IEnumerable<ChartEntry> Entries { get; set; } = new List<ChartEntry>();

        public float MinValue { get; set; }

        public float MaxValue
        {
            get => _maxValue ?? (Entries != null && Entries.Any() ? Entries.Max(e => e.Value) : 0);
            set => _maxValue = value;
        }

        public float LabelTextSize { get; set; } = 16;

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public float AnimationProgress { get; set; } = 1;

        public bool ShowYAxisLines { get; set; }

        public void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(BackgroundColor);
            var entries = Entries?.ToList() ?? new List<ChartEntry>();
            if (entries.Count > 0)
                DrawContent(canvas, width, height, entries);
            if (ShowYAxisLines)
            {
                using (var paint = new SKPaint { Color = SKColors.Gray, StrokeWidth = 1 })
                {
                    canvas.DrawLine(0, 0, 0, height, paint);
                    canvas.DrawLine(0, height - 1, width, height - 1, paint);
                }
            }
        }

        protected abstract void DrawContent(SKCanvas canvas, int width, int height, List<ChartEntry> entries);

        /// <summary>
        /// Point of entry i: the middle of its column, at its scaled height.
        /// </summary>
        protected SKPoint GetPoint(int i, ChartEntry entry, int count, int width, int height)
        {
            float range = MaxValue - MinValue;
            float ratio = range > 0 ? Math.Min(1, Math.Max(0, (entry.Value - MinValue) / range)) : 0;
            float column = (float)width / count;
            return new SKPoint(column * (i + 0.5f), height - height * ratio * AnimationProgress);
        }
    }

    public abstract class PointChart : Chart
    {
        public float PointSize { get; set; } = 14;
    }

    public class BarChart : PointChart
    {
        protected override void DrawContent(SKCanvas canvas, int width, int height, List<ChartEntry> entries)
        {
            float column = (float)width / entries.Count;
            for (int i = 0; i < entries.Count; i++)
            {
                var point = GetPoint(i, entries[i], entries.Count, width, height);
                using (var paint = new SKPaint { Color = entries[i].Color, Style = SKPaintStyle.Fill })
                {
                    canvas.DrawRect(SKRect.Create(column * i + column / 4, point.Y, column / 2, height - point.Y), paint);
                }
            }
        }
    }

    public class LineChart : PointChart
    {
        public LineMode LineMode { get; set; } = LineMode.Spline;

        protected override void DrawContent(SKCanvas canvas, int width, int height, List<ChartEntry> entries)
        {
            var points = entries.Select((e, i) => GetPoint(i, e, entries.Count, width, height)).ToList();
            if (LineMode != LineMode.None)
            {
                // Spline is drawn as straight segments here.
                for (int i = 1; i < points.Count; i++)
                {
                    using (var paint = new SKPaint { Color = entries[i].Color, StrokeWidth = 3, IsAntialias = true })
                    {
                        canvas.DrawLine(points[i - 1], points[i], paint);
                    }
                }
            }
            for (int i = 0; i < points.Count; i++)
            {
                using (var paint = new SKPaint { Color = entries[i].Color, IsAntialias = true })
                {
                    canvas.DrawCircle(points[i], PointSize / 2, paint);
                }
            }
        }
    }
}
