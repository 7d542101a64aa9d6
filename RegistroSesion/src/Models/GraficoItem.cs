/*
 * One chart point pairing a DayOfWeek with a duration in minutes; both setters raise change
 * notification.
 */
using Rendara.XamarinSqliteBase.Model;
using System;

namespace RegistroSesion.Models
{
    public class GraficoItem: BaseItemQuatera
    {
        private DayOfWeek _dia;
        public DayOfWeek Dia
        {
            get { return _dia; }
            set
            {
                _dia = value;
                OnPropertyChanged(nameof(Dia));
            }
        }
        /// <summary>
        /// Decimal keeps fractional minutes exactly, so 90 seconds is stored as 1.5.
        /// </summary>
        private decimal _duracionMinutos;
        public decimal DuracionMinutos
        {
            get { return _duracionMinutos; }
            set
            {
                _duracionMinutos = value;
                OnPropertyChanged(nameof(DuracionMinutos));
            }
        }


    }
}
