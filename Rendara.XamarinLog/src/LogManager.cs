using System;
using Rendara.XamarinLogBase;

namespace Rendara.XamarinLog
{
	public abstract class LogManager : ILogManager
	{
		/// <summary>
		/// Every overload funnels here, defaulting to local time and INFO when omitted.
		/// </summary>
		public abstract void WriteLog(DateTime fecha, string level, string tag, string message);

		public void WriteLog(DateTime fecha, string tag, string message)
		{
			WriteLog(fecha, LevelLog.INFO, tag, message);
		}
		public void WriteLog(string level, string tag, string message)
		{
			WriteLog(DateTime.Now, level, tag, message);
		}
		public void WriteLog(string tag, string message)
		{
			WriteLog(DateTime.Now, LevelLog.INFO, tag, message);
		}

		/// <summary>
		/// Referencia a Metodo
		/// Se debe colocar de la forma this.GetType().Name + ": " + MethodBase.GetCurrentMethod().Name
		/// De esta forma sabremos cual es la clase y la funcion especifica.
		/// </summary>
		public void WriteLog(string level, string tag = "", string metodo = "", string message = "")
		{
			// Two or three positional strings bind to the shorter overloads; this runs only with
			// one or four, or named arguments.
			string cadena = "Metodo --> " + metodo + " Mensaje --> " + message;
			WriteLog(DateTime.Now, level, tag, cadena);
		}

		/// <summary>
		/// Referencia a Metodo
		/// Se debe colocar de la forma this.GetType().Name + ": " + MethodBase.GetCurrentMethod().Name
		/// De esta forma sabremos cual es la clase y la funcion especifica.
		/// </summary>
		public void WriteLogErr(string tag, string metodo, Exception ex)
		{
			string error = "Metodo --> " + metodo + "\n";
			error += "Message = " + ex.Message + "\n";
			// With nested causes, only the inner exception's own inner is logged; its ToString
			// still includes deeper causes.
			if (ex.InnerException?.InnerException != null)
			{
				error += "InnerException = " + ex.InnerException.InnerException?.ToString() + "\n";
			}
			else if (ex.InnerException != null)
			{
				error += "InnerException = " + ex.InnerException?.ToString() + "\n";
			}

			error += "StackTrace = " + ex.StackTrace;
			WriteLog(DateTime.Now, LevelLog.ERROR, tag, error);
		}
	}
}
