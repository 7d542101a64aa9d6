/*
 * Pairs an untyped Id with a display text Nombre.
 */
namespace Rendara.StandardEntities
{
    public class EnumItem
    {
        public object Id { get; set; }
        public string Nombre { get; set; }
    }
}
