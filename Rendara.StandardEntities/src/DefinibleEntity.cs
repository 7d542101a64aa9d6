/*
 * Entity holding one value in several typed slots (text, nullable date, integer, double, boolean,
 * memo text, file bytes with type and name, and a nullable ValorPasillo), identified by IdRegistro
 * and IdDefinible. Each setter assigns its field first and then calls the inherited
 * OnPropertyChanged with its own property name, so listeners read the new value. Instances are
 * gathered in the Definibles collection of EntidadDominioBaseConId.
 */
using System;

namespace Rendara.StandardEntities
{
    public class DefinibleEntity : EntidadDominioBase
    {
		private int _idRegistro;
		private int _idDefinible;
		private string _valorString;
        /// <summary>
        /// Nullable fields let an unused slot stay null instead of defaulting to zero, false or
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _valorDateTime;
        private int? _valorInt32;
        private double? _valorDouble;
        private bool? _valorBoolean;
		private string _valorMemo;
		private byte[] _valorArchivo;
		private string _tipoArchivo;
		private string _nombreArchivo;
        private int? _valorPasillo;

		public int IdRegistro
		{
			get { return _idRegistro; }
			// No equality check comes before the notification, so assigning the same value again
			// still raises PropertyChanged.
			set { _idRegistro = value; OnPropertyChanged(nameof(IdRegistro)); }
		}

		public int IdDefinible
		{
			get { return _idDefinible; }
			set { _idDefinible = value; OnPropertyChanged(nameof(IdDefinible)); }
		}

		public string ValorString
		{
			get { return _valorString; }
			set { _valorString = value; OnPropertyChanged(nameof(ValorString)); }
		}

		public DateTime? ValorDateTime
		{
			get { return _valorDateTime; }
			set { _valorDateTime = value; OnPropertyChanged(nameof(ValorDateTime)); }
		}

        public int? ValorInt32
        {
            get { return _valorInt32; }
            set { _valorInt32 = value; OnPropertyChanged(nameof(ValorInt32)); }
        }

        public double? ValorDouble
        {
            get { return _valorDouble; }
            set { _valorDouble = value; OnPropertyChanged(nameof(ValorDouble)); }
        }

		public bool? ValorBoolean
		{
			get { return _valorBoolean; }
			set { _valorBoolean = value; OnPropertyChanged(nameof(ValorBoolean)); }
		}

		public string ValorMemo
		{
			get { return _valorMemo; }
			set { _valorMemo = value; OnPropertyChanged(nameof(ValorMemo)); }
		}

		public byte[] ValorArchivo
		{
			get { return _valorArchivo; }
			// The array reference is stored as given, so later edits to its contents raise no
			// notification.
			set { _valorArchivo = value; OnPropertyChanged(nameof(ValorArchivo)); }
		}

		public string TipoArchivo
		{
			get { return _tipoArchivo; }
			set { _tipoArchivo = value; OnPropertyChanged(nameof(TipoArchivo)); }
		}

		public string NombreArchivo
		{
			get { return _nombreArchivo; }
			set { _nombreArchivo = value; OnPropertyChanged(nameof(NombreArchivo)); }
		}

		public int? ValorPasillo
		{
			get { return _valorPasillo; }
			set { _valorPasillo = value; OnPropertyChanged(nameof(ValorPasillo)); }
		}

	}
}
