/*
 * Describes one relative of an employee for an event, with relationship, shirt size and
 * registration mode each kept as id, key and description. It derives from ViewModelBase, but its
 * auto-properties raise no change notifications.
 */
using System;

namespace RenvoVo.Models.Models
{
    public class FamiliarEmpleado : ViewModelBase
    {
        public int Id_Evento { get; set; }

        public int Num_Empleado { get; set; }

        /// <summary>
        /// Byte id, so it holds 0 to 255.
        /// </summary>
        public byte Id_Familiar { get; set; }

        public string Nombre_Familiar { get; set; }

        public DateTime Fecha_Nacimiento { get; set; }

        public int Id_Parentesco { get; set; }

        public string Clave_Parentesco { get; set; }

        public string Descr_Parentesco { get; set; }

        /// <summary>
        /// Nullable, unlike Id_Parentesco, so a relative may have no size id.
        /// </summary>
        public int? Id_Talla_Playera { get; set; }

        public string Clave_Talla_Playera { get; set; }

        public string Descr_Talla_Playera { get; set; }

        public int? Id_Mod_Inscripcion { get; set; }

        public string Descr_Mod_Inscripcion { get; set; }

        public DateTime? Fecha_Hora_Inscribe { get; set; }
    }
}
