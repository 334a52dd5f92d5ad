using System.Collections.Generic;

namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Evento principla para confirmar participación de empleados
    /// </summary>
    public class Evento
    {
        /// <summary>
        /// Id del recurso
        /// </summary>
        public int Id_Evento { get; set; }

        /// <summary>
        /// Event title and description as shown to the employee.
        /// </summary>
        public string Titulo_Evento { get; set; }

        public string Descripcion_Evento { get; set; }

        /// <summary>
        /// The event type comes as an id, a key and a title.
        /// </summary>
        public int Id_Tipo_Evento { get; set; }

        public string Clave_Tipo_Evento { get; set; }

        public string Titulo_Tipo_Evento { get; set; }

        /// <summary>
        /// Usuaurio que esta obteniendo la información (empleado)
        /// </summary>
        public string Usuario{ get; set; }

        /// <summary>
        /// Actividades relacionadas al evento
        /// </summary>
        public List<ActividadEvento> Actividades_Evento { get; set; }

        /// <summary>
        /// Catalogo de Tallas de camisetas para el evento
        /// </summary>
        public List<CatGeneral> CatTallaPlayera { get; set; }
    }
}
