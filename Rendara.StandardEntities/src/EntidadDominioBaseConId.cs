/*
 * Adds an integer Id and an observable collection of DefinibleEntity items to the base entity;
 * each setter raises PropertyChanged.
 */
using Rendara.StandardEntitiesBase;
using System.Collections.ObjectModel;

namespace Rendara.StandardEntities
{
    public class EntidadDominioBaseConId : EntidadDominioBase, IEntidadDominioBaseConId
    {
        private int _id;
        private ObservableCollection<DefinibleEntity> _definibles;

        public int Id
        {
            get { return _id; }
            set { _id = value; OnPropertyChanged(nameof(Id)); }
        }

        public ObservableCollection<DefinibleEntity> Definibles
        {
            get { return _definibles; }
            // Only replacing the collection notifies here; _definibles stays null until assigned.
            set { _definibles = value; OnPropertyChanged(nameof(Definibles)); }
        }

    }

}
