/*
 * Base entity that adds a nullable IdQuatera column and an in-memory Definibles collection to
 * SqliteBaseItem. Each setter raises a change notification. Through ISearcherEntidad it exposes Id
 * as both the searcher value and its default text.
 */
using Rendara.StandardEntities;
using Rendara.StandardEntitiesBase;
using Newtonsoft.Json;
using SQLite;
using System.Collections.ObjectModel;

namespace Rendara.XamarinSqliteBase.Model
{
    public class BaseItemQuatera : SqliteBaseItem, ISearcherEntidad
    {
        private int? _idQuatera = null;
        private ObservableCollection<DefinibleEntity> _definibles = null;

        /// <summary>
        /// Nullable, so a row can be stored with no IdQuatera value.
        /// </summary>
        public virtual int? IdQuatera
        {
            set
            {
                _idQuatera = value;
                OnPropertyChanged(nameof(IdQuatera));
            }
            get => _idQuatera;
        }

        /// <summary>
        /// With Ignore, sqlite-net maps no column for this collection, so table operations do not
        /// store it.
        /// </summary>
        [Ignore]
        public ObservableCollection<DefinibleEntity> Definibles
        {
            get => _definibles;
            set
            {
                _definibles = value;
                OnPropertyChanged(nameof(Definibles));
            }
        }

        /// <summary>
        /// El valor del buscador es el Id; las subclases dan el texto mostrado.
        /// </summary>
        public virtual int EditValue => Id;
        public virtual string DisplayValue => Id.ToString();
    }
}
