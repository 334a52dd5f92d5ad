using System.Collections.Generic;

namespace RenvoVo.Models.Models
{
    /// <summary>
    /// A driver's availability dates, and whether the list may be edited.
    /// </summary>
    public class ResultadoFechasChofer
    {
        /// <summary>
        /// No. de empleado del chofer 
        /// </summary>
        public int NumEmpleado { get; set; }

        /// <summary>
        /// Listado de fechas
        /// </summary>
        public List<FechaChofer> Fechas { get; set; }

        /// <summary>
        /// Permitir Editar Listado
        /// </summary>
        public bool Editar { get; set; }
    }
}
