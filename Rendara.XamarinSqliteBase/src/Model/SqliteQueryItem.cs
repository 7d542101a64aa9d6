/*
 * Root of all mapped types. Clone uses MemberwiseClone for a shallow copy, so referenced
 * collections stay shared with the original.
 */
using Rendara.StandardEntitiesBase;
using System;

namespace Rendara.XamarinSqliteBase.Model
{
    public class SqliteQueryItem : IEntidadDominioBase
    {
        public object Clone()
        {
            try
            {
                return this.MemberwiseClone();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
