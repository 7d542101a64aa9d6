/*
 * Declares the logging contract: overloads with an optional timestamp, level, tag and method name,
 * plus one for exceptions.
 */
using System;

namespace Rendara.XamarinLogBase
{
    public interface ILogManager
    {
        void WriteLog(DateTime fecha, String level, String tag, string message);
        void WriteLog(DateTime fecha, String tag, string message);
        void WriteLog(String level, String tag, string message);
        void WriteLog(String tag, string message);
        /// <summary>
        /// Calls with two or three strings bind to the overloads above, so this one needs four
        /// arguments or named parameters.
        /// </summary>
        void WriteLog(String level, string tag = "", string metodo = "", string message = "");
        void WriteLogErr(string tag, string metodo, Exception ex);
    }
}
