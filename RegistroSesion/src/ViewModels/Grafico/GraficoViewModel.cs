/*
 * Builds a weekly chart of session and CRM minutes for the week that contains Date. PostLoadEntity
 * calls LoadCharts, and so does any Date change that lands in a different week. LoadCharts fetches
 * that week's data from the web service and passes it to ProcessCharts. ProcessCharts walks the
 * days from Monday to Sunday and scales each day's minutes against the largest value of either
 * series. It then publishes the chart entries and the formatted h:mm totals through bindable
 * properties.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microcharts;
using Xamarin.Forms;
using Rendara.XamarinViewModelsBase;
using Rendara.UtilsBase;
using Color = Xamarin.Forms.Color;
using RegistroSesion.Models;
using RegistroSesion.ViewModels.Base;
using Rendara.XamarinSqliteBase.Model;
using RegistroSesion.Helpers;
using RegistroSesion.Resources;

namespace RegistroSesion.ViewModels.Grafico
{
    public class GraficoViewModel : ViewModelWebServiceBase<BaseItemQuatera>
    {
        private readonly string _lineColor;
        private readonly string _barColor;
        /// <summary>
        /// A daily duration under this many minutes is shown as zero, both in the totals and on the
        /// chart.
        /// </summary>
        private const decimal TOLERANCE_MIN = 1;

        private List<ChartEntry> _barChart;
        private List<ChartEntry> _lineChart;
        private readonly List<DayOfWeek> _days;
        private DateTime _date = DateTime.UtcNow;
        private bool _isCrmEnabled = true;
        private List<string> _totalesSesiones;
        private List<string> _totalesCrm;
        private decimal _maxSesiones;
        private decimal _maxCrm;

        public GraficoViewModel() : base()
        {
            // This list sets the order of the chart entries and totals: index 0 is Monday and
            // index 6 is Sunday.
            _days = new List<DayOfWeek>
            {
                DayOfWeek.Monday,
                DayOfWeek.Tuesday,
                DayOfWeek.Wednesday,
                DayOfWeek.Thursday,
                DayOfWeek.Friday,
                DayOfWeek.Saturday,
                DayOfWeek.Sunday
            };

            var utilsService = Locator.Instance.Resolve<IUtilsService>();
            // The colors come from app resources as Xamarin.Forms colors and are kept as hex
            // strings, which GetEntryChart later parses into SkiaSharp colors.
            _lineColor = ((Color)utilsService.GetResourceValue("NaranjaFuerte")).ToHex();
            _barColor = ((Color)utilsService.GetResourceValue("Azul")).ToHex();
        }

        public List<ChartEntry> BarChart
        {
            get => _barChart;
            set
            {
                _barChart = value;
                OnPropertyChanged("BarChart");
            }
        }

        public List<ChartEntry> LineChart
        {
            get => _lineChart;
            set
            {
                _lineChart = value;
                OnPropertyChanged("LineChart");
            }
        }

        public DateTime Date
        {
            get => _date;
            set
            {
                // This runs before _date is overwritten, because it compares the old value with
                // the new one.
                var sameWeek = CheckWeek(_date, value);

                _date = value;
                OnPropertyChanged("Date");

                if (!sameWeek)
                {
                    // The returned task is not awaited, so the setter returns before the week's
                    // data arrives.
                    LoadCharts();
                }
            }
        }

        private bool CheckWeek(DateTime date1, DateTime date2)
        {
            // The result is true only when both computed week-start values are equal. GetWeekStart
            // keeps the time of day, so full DateTime values are compared.
            var start1 = GetWeekStart(date1);
            var start2 = GetWeekStart(date2);
            return (start1 == start2);
        }

        private DateTime GetWeekStart(DateTime date)
        {
            // DayOfWeek numbers Sunday as 0 and Monday as 1, so Monday gives 0 and Sunday gives
            // -1, which is replaced by 6. For example, a Sunday steps back 6 days to the Monday
            // before it, and a Wednesday steps back 2 days.
            int diff = date.DayOfWeek - DayOfWeek.Monday;
            if (diff > 6 || diff < 0)
                diff = 6;
            return date.Subtract(TimeSpan.FromDays(diff));
        }

        public bool IsCrmEnabled
        {
            get => _isCrmEnabled;
            set
            {
                _isCrmEnabled = value;
                OnPropertyChanged("IsCrmEnabled");
            }
        }

        public List<string> TotalesSesiones
        {
            get => _totalesSesiones;
            set
            {
                _totalesSesiones = value;
                OnPropertyChanged("TotalesSesiones");
            }
        }

        public List<string> TotalesCrm
        {
            get => _totalesCrm;
            set
            {
                _totalesCrm = value;
                OnPropertyChanged("TotalesCrm");
            }
        }

        protected override string NombreDialogoPermisos => string.Empty;
        protected override int? IdGrupoPermisoQuatera => null;

        public override async Task PostLoadEntity()
        {
            await base.PostLoadEntity();
            await LoadCharts();
        }

        private async Task LoadCharts()
        {
            try
            {
                // The busy indicator is cleared in finally even if the request throws, and the
                // exception still reaches the caller.
                this.InitOcupado(AppResource.Cargando);
                var grafico = await WebService.GetSesionesGrafico(GetWeekStart(Date).ToUniversalTimeV2());
                ProcessCharts(grafico);
            }
            finally
            {
                this.FinishOcupado();
            }
        }

        private void ProcessCharts(RegistroSesion.Models.Grafico grafico)
        {
            var lineChart = new List<ChartEntry>();
            var barChart = new List<ChartEntry>();

            var totalesSesiones = new List<string>();
            var totalesCrm = new List<string>();

            // A week with no items has a maximum of 0, not the previous week's.
            _maxSesiones = 0;
            _maxCrm = 0;

            if (grafico?.ItemsSesiones != null && grafico.ItemsSesiones.Any())
            {
                _maxSesiones = grafico?.ItemsSesiones.Max(o => o.DuracionMinutos) ?? 0;
            }

            if (grafico?.ItemsCrm != null && grafico.ItemsCrm.Any())
            {
                _maxCrm = grafico?.ItemsCrm.Max(o => o.DuracionMinutos) ?? 0;
            }

            // One shared maximum keeps the bars and the line on the same scale. For example, a
            // session maximum of 120 and a CRM maximum of 90 give 120, so a 90-minute CRM day
            // plots at 0.75.
            decimal maxTotal = Math.Max(_maxSesiones, _maxCrm);

            foreach (var item in _days)
            {
                // Only the first item for each day is used. A day with no item, or a null list,
                // counts as 0 minutes.
                decimal sesionesDurationMin = grafico?.ItemsSesiones?.FirstOrDefault(o => o.Dia == item)?.DuracionMinutos ?? 0;
                if (sesionesDurationMin < TOLERANCE_MIN)
                {
                    sesionesDurationMin = 0;
                }

                decimal crmDurationMin = grafico?.ItemsCrm?.FirstOrDefault(o => o.Dia == item)?.DuracionMinutos ?? 0;
                if (crmDurationMin < TOLERANCE_MIN)
                {
                    crmDurationMin = 0;
                }

                totalesSesiones.Add(MinutesToString(sesionesDurationMin));
                totalesCrm.Add(MinutesToString(crmDurationMin));

                barChart.Add(GetEntryChart(maxTotal, sesionesDurationMin, _barColor));
                lineChart.Add(GetEntryChart(maxTotal, crmDurationMin, _lineColor));
            }

            // New lists are assigned through the properties so that the bound views receive change
            // notifications.
            LineChart = lineChart;
            BarChart = barChart;

            TotalesSesiones = totalesSesiones;
            TotalesCrm = totalesCrm;
        }

        private ChartEntry GetEntryChart(decimal max, decimal total, string color)
        {
            // Important: if value is 0, Microcharts will use max
            float value = (max > 0) ? (float)(total / max) : 0;
            var entry = new ChartEntry(value == 0 ? float.Epsilon : value)
            {
                Color = SKColor.Parse(color)
            };

            return entry;
        }

        private string MinutesToString(decimal min)
        {
            // For example, 135.5 minutes gives "2:15" and the seconds are dropped. 1500 minutes
            // gives "25:00", because the whole hours come from TotalHours and are not wrapped into
            // days.
            var t = TimeSpan.FromMinutes((double)min);
            return $"{(int)t.TotalHours}:{t.Minutes.ToString().PadLeft(2, '0')}";
        }
    }
}
