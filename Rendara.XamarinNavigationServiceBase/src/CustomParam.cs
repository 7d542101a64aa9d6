namespace Rendara.XamarinNavigationServiceBase
{
    /// <summary>
    /// Clase que agrupa los parámetros que serán pasados a la nueva ventana.
    /// </summary>
    public class CustomParam
    {
        /// <summary>
        /// Nombre del parámetro. Este parámetro debe coincidir con el nombre de la propiedad definida en el ViewModel.
        /// </summary>
        public string ParamName { get; set; }

        /// <summary>
        /// Parámetro que será pasado. Los parámetros pueden ser un simple objeto o un array de objetos.
        /// </summary>
        public object Params { get; set; }

        /// <summary>
        /// Inicializa una nueva instancia de la clase CustomParam
        /// </summary>
        public CustomParam()
        {
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase CustomParam
        /// </summary>
        /// <param name="paramName">Nombre del parámetro. Este parámetro debe coincidir con el nombre de la propiedad definida en el ViewModel.</param>
        /// <param name="parameters">Parámetros de. Los parámetros pueden ser un simple objeto o un array de objetos.</param>
        public CustomParam(string paramName, object parameters)
        {
            // Both values are stored as given with no check, so a null or empty name and a null
            // value are accepted.
            ParamName = paramName;
            Params = parameters;
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase CustomParam
        /// </summary>
        /// <param name="paramName">Nombre del parámetro. Este parámetro debe coincidir con el nombre de la propiedad definida en el ViewModel.</param>
        /// <param name="parameters">Parámetros de. Los parámetros pueden ser un simple objeto o un array de objetos.</param>
        public CustomParam(string paramName, object[] parameters)
        {
            // The array is kept as one reference in the object-typed Params, not copied or spread,
            // so a reader must cast it back to object[].
            ParamName = paramName;
            Params = parameters;
        }
    }
}
