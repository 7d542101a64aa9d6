/*
 * Base for domain entities that provides change notification, an empty default validation and
 * shallow cloning. Subclass setters store a value and then call OnPropertyChanged. ValidateEntity
 * and Clone are virtual so subclasses can replace them.
 */
using Rendara.StandardEntitiesBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Rendara.StandardEntities
{
    #region Notifier
    public class EntidadDominioBase : IEntidadDominioBase, ICloneable, INotifyPropertyChanged
    { 

        #region INotifyPropertyChanged Members
        protected void OnPropertyChanged([CallerMemberName]String propertyName = "")
        {            
            // The null-conditional call skips raising the event when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion


        #region IEntidadDominioBase Members
        public virtual IEnumerable<string> ValidateEntity()
        {
            // Returns an empty sequence, not null, so callers can enumerate the result directly.
            return Enumerable.Empty<string>();
        }
        #endregion

        #region ICloneable Members

        public virtual object  Clone()
        {
            try
            {
                // MemberwiseClone is shallow, so reference fields such as byte arrays and
                // collections stay shared; on an exception the catch returns null, so callers must
                // check.
                return base.MemberwiseClone();
            }
            catch (Exception)
            {
                return null;                
            }
        }

        #endregion
    }
    #endregion
}
