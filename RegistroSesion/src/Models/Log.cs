/*
 * A bindable log entry with Date, Level, Tag and Message, built on BaseItemQuatera; each setter
 * notifies with the property name.
 */
using Rendara.XamarinSqliteBase.Model;
using SQLite;
using System;

namespace RegistroSesion.Models
{
    public class Log : BaseItemQuatera
    {
        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; OnPropertyChanged(nameof(Date)); }
        }
        /// <summary>
        /// Level is free text, so no set of allowed values is enforced here.
        /// </summary>
        private string _level;
        public string Level
        {
            get { return _level; }
            set { _level = value; OnPropertyChanged(nameof(Level)); }
        }

        private string _tag;
        public string Tag
        {
            get { return _tag; }
            set { _tag = value; OnPropertyChanged(nameof(Tag)); }
        }
        private string _message;
        public string Message
        {
            get { return _message; }
            set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

    }
}
