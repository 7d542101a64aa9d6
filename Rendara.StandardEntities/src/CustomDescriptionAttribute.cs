/*
 * Attribute that stores a Type and a property name as public settable values, assigned directly by
 * its constructor.
 */
using System;

namespace Rendara.StandardEntities
{
    public class CustomDescriptionAttribute : Attribute
    {
        public Type Source { get; set; }
        public string PropertyName { get; set; }

        public CustomDescriptionAttribute(Type source, string propertyName)
        {
            Source = source;
            PropertyName = propertyName;
        }
    }
}
