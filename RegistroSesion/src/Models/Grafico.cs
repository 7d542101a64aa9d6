/*
 * Chart data for one week, keyed by Year and WeekOfYear, holding two separate GraficoItem
 * collections, ItemsSesiones and ItemsCrm. Each setter raises change notification with the
 * property name.
 */
using Rendara.XamarinSqliteBase.Model;

namespace RegistroSesion.Models
{
    public class Grafico : BaseItemQuatera
    {
        private int _year;
        public int Year
        {
            get { return _year; }
            set
            {
                _year = value;
                OnPropertyChanged(nameof(Year));
            }
        }
        /// <summary>
        /// WeekOfYear is a plain int; no range such as 1 to 53 is checked here.
        /// </summary>
        private int _weekOfYear;
        public int WeekOfYear
        {
            get { return _weekOfYear; }
            set
            {
                _weekOfYear = value;
                OnPropertyChanged(nameof(WeekOfYear));
            }
        }
        /// <summary>
        /// Null until assigned. Replacing the collection raises PropertyChanged, while adding or
        /// removing items raises only the collection's own CollectionChanged.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<GraficoItem> _itemsSesiones;
        public System.Collections.ObjectModel.ObservableCollection<GraficoItem> ItemsSesiones
        {
            get { return _itemsSesiones; }
            set
            {
                _itemsSesiones = value;
                OnPropertyChanged(nameof(ItemsSesiones));
            }
        }
        private System.Collections.ObjectModel.ObservableCollection<GraficoItem> _itemsCrm;
        public System.Collections.ObjectModel.ObservableCollection<GraficoItem> ItemsCrm
        {
            get { return _itemsCrm; }
            set
            {
                _itemsCrm = value;
                OnPropertyChanged(nameof(ItemsCrm));
            }
        }
    }
}
