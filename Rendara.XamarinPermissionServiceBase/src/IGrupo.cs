using System;
using Rendara.StandardEntitiesBase;

namespace Rendara.XamarinPermissionServiceBase
{
    /// <summary>
    /// Leaves out GrupoOpciones, so code that only has an IGrupo cannot reach the options. Grupo
    /// does not declare Clone, so BaseItemQuatera must supply it.
    /// </summary>
    public interface IGrupo : IEntidadDominioBaseConId, IEntidadDominioBase, ICloneable
    {
        string Nombre { get; set; }

        bool Obligatorio { get; set; }

        bool ControlTotal { get; set; }

        bool? GrupoAdministrador { get; set; }

        bool? ImpedirExportarInformes { get; set; }

        bool? ImpedirImprimirInformes { get; set; }
    }
}
