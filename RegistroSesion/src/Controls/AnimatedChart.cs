/*
 * Wraps a Microcharts ChartView in bindable properties. Any property change rebuilds the whole
 * chart from the current values. A change to Entries can replay a growth animation: a timer firing
 * about every 16 ms advances AnimationProgress by Speed. Each timer checks that its chart is still
 * the one in Chart, so a chart that has been replaced stops animating.
 */
using Microcharts;
using Microcharts.Forms;
using SkiaSharp;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace RegistroSesion.Controls
{
    public enum ChartMode
    {
        Bar,
        Line
    }

    /// <summary>
    /// Gráfico de barras o de líneas (ChartMode) sobre las entradas enlazadas en Entries; cada vez
    /// que cambian las entradas el gráfico crece desde cero, Speed de avance por fotograma.
    /// </summary>
    public class AnimatedChart : ChartView
    {
        #region Propiedades enlazables
        /// <summary>
        /// Every property below is created through the local Create helper, so all share one change
        /// callback; only a change to Entries asks for animation.
        /// </summary>
        public static readonly BindableProperty EntriesProperty = Create(nameof(Entries), typeof(IEnumerable<ChartEntry>), null);
        public static readonly BindableProperty ChartModeProperty = Create(nameof(ChartMode), typeof(ChartMode), ChartMode.Bar);
        public static readonly BindableProperty LineModeProperty = Create(nameof(LineMode), typeof(LineMode), LineMode.Straight);
        public static readonly BindableProperty MaxValueProperty = Create(nameof(MaxValue), typeof(float), 1f);
        public static readonly BindableProperty ShowAxesProperty = Create(nameof(ShowAxes), typeof(bool), true);
        public static readonly BindableProperty SpeedProperty = Create(nameof(Speed), typeof(float), 1f);
        public static readonly BindableProperty PointSizeProperty = Create(nameof(PointSize), typeof(float), 14f);
        public static readonly BindableProperty LabelTextSizeProperty = Create(nameof(LabelTextSize), typeof(float), 16f);
        public static readonly BindableProperty ChartBackgroundColorProperty = Create(nameof(ChartBackgroundColor), typeof(Color), Color.White);

        public IEnumerable<ChartEntry> Entries
        {
            get { return (IEnumerable<ChartEntry>)GetValue(EntriesProperty); }
            set { SetValue(EntriesProperty, value); }
        }

        public ChartMode ChartMode
        {
            get { return (ChartMode)GetValue(ChartModeProperty); }
            set { SetValue(ChartModeProperty, value); }
        }

        public LineMode LineMode
        {
            get { return (LineMode)GetValue(LineModeProperty); }
            set { SetValue(LineModeProperty, value); }
        }

        public float MaxValue
        {
            get { return (float)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public bool ShowAxes
        {
            get { return (bool)GetValue(ShowAxesProperty); }
            set { SetValue(ShowAxesProperty, value); }
        }

        public float Speed
        {
            get { return (float)GetValue(SpeedProperty); }
            set { SetValue(SpeedProperty, value); }
        }

        public float PointSize
        {
            get { return (float)GetValue(PointSizeProperty); }
            set { SetValue(PointSizeProperty, value); }
        }

        public float LabelTextSize
        {
            get { return (float)GetValue(LabelTextSizeProperty); }
            set { SetValue(LabelTextSizeProperty, value); }
        }

        public Color ChartBackgroundColor
        {
            get { return (Color)GetValue(ChartBackgroundColorProperty); }
            set { SetValue(ChartBackgroundColorProperty, value); }
        }
        #endregion

        /// <summary>
        /// Registers the property on AnimatedChart with a callback that rebuilds the chart; the
        /// captured name decides whether this change animates.
        /// </summary>
        private static BindableProperty Create(string name, Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(AnimatedChart), defaultValue,
                propertyChanged: (b, o, n) => ((AnimatedChart)b).UpdateChart(name == nameof(Entries)));
        }

        /// <summary>
        /// Rehace el gráfico con los valores actuales; con entradas nuevas lo anima desde cero.
        /// </summary>
        private void UpdateChart(bool animar)
        {
            // LineMode only reaches line charts; a bar chart ignores it.
            PointChart chart = ChartMode == ChartMode.Bar ? (PointChart)new BarChart() : new LineChart { LineMode = LineMode };
            // Null Entries becomes an empty list so the chart can still be drawn.
            chart.Entries = Entries ?? new List<ChartEntry>();
            chart.MaxValue = MaxValue;
            chart.PointSize = PointSize;
            chart.LabelTextSize = LabelTextSize;
            chart.ShowYAxisLines = ShowAxes;
            // Forms colors hold each channel as 0..1 while SKColor takes bytes, so each channel is
            // scaled by 255; e.g. R 0.5 gives 127.5, truncated to 127.
            chart.BackgroundColor = new SKColor((byte)(ChartBackgroundColor.R * 255), (byte)(ChartBackgroundColor.G * 255), (byte)(ChartBackgroundColor.B * 255), (byte)(ChartBackgroundColor.A * 255));
            // Starts at 0 only for new entries with Speed strictly between 0 and 1; Speed 1 or
            // more would finish in one tick and 0 or less would never advance, so those draw
            // complete at once.
            chart.AnimationProgress = animar && Speed > 0 && Speed < 1 ? 0 : 1;
            Chart = chart;

            if (chart.AnimationProgress < 1)
            {
                // Roughly 60 ticks a second; with Speed 0.1 the chart is full after about 10
                // ticks, near 160 ms.
                Device.StartTimer(TimeSpan.FromMilliseconds(16), () =>
                {
                    chart.AnimationProgress = Math.Min(1, chart.AnimationProgress + Speed);
                    // Avisa del cambio para que la vista pinte el fotograma.
                    OnPropertyChanged(nameof(Chart));
                    // Returning false stops the timer, either when the chart is complete or when a
                    // later UpdateChart has put a different chart in Chart.
                    return chart.AnimationProgress < 1 && Chart == chart;
                });
            }
        }
    }
}
