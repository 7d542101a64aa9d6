using System;
using Rendara.StandardEntitiesBase;

namespace Rendara.XamarinPermissionServiceBase
{
    /// <summary>
    /// Mirrors GrupoOpcion. Clone is not declared in GrupoOpcion, so BaseItemQuatera must supply it.
    /// </summary>
    public interface IGrupoOpcion : IEntidadDominioBaseConId, IEntidadDominioBase, ICloneable
    {
        int IdGrupo { get; set; }

        string NombreObjeto { get; set; }

        short NivelAcceso { get; set; }

        bool Permitir { get; set; }

        bool Insertar { get; set; }

        bool Actualizar { get; set; }

        bool Eliminar { get; set; }

        short? Visibilidad { get; set; }

        bool? Exportar { get; set; }

        bool? Imprimir { get; set; }
    }
}
