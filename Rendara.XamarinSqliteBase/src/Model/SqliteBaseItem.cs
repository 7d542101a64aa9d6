/*
 * Base table entity with an auto-increment primary key Id that raises PropertyChanged when set.
 * Subclasses call the public OnPropertyChanged helper from their own setters.
 */
using Rendara.StandardEntitiesBase;
using SQLite;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Rendara.XamarinSqliteBase.Model
{
    public class SqliteBaseItem : SqliteQueryItem, IEntidadDominioBaseConId, INotifyPropertyChanged
    {
        private int _id;

        /// <summary>
        /// A new instance starts with Id 0, and the database assigns the key on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name when the argument is omitted; the
        /// setters here pass nameof explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
