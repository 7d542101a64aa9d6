/*
 * Observable list that carries a date label and a duration label, for showing items in groups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MoreLinq;

namespace RegistroSesion.Models.ViewEntities
{
    public class GroupViewEntity<T> : ObservableCollection<T>
    {
        public String Fecha { get; set; }
        public String Duracion { get; set; }

        public GroupViewEntity(String fecha, String duracion, IEnumerable<T> items)
        {
            Fecha = fecha;
            Duracion = duracion;

            // Adding to Items directly bypasses Add, so no collection change notices fire while
            // the group is being filled.
            items.ForEach(i => Items.Add(i));

        }

    }
}
