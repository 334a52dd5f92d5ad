using System;
using System.Collections.Generic;

namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad para captura de datos
    /// </summary>
    public class EventoEmpleado
    {
        /// <summary>
        /// Id del evento
        /// </summary>
        public int Id_Evento { get; set; }

        /// <summary>
        /// Numero de empleado
        /// </summary>
        public int Num_Empleado { get; set; }

        /// <summary>
        /// Total de Adultos
        /// </summary>
        public byte Fam_Adultos { get; set; }

        /// <summary>
        /// Total de Hijos adultos
        /// </summary>
        public byte Fam_Hijos_Adultos { get; set; }

        /// <summary>
        /// Total de Ninos
        /// </summary>
        public byte Fam_Ninos { get; set; }

        /// <summary>
        /// Total de Hijos ninos
        /// </summary>
        public byte Fam_Hijos_Ninos { get; set; }

        /// <summary>
        /// Null until the employee has signed up with a mode.
        /// </summary>
        public int? Id_Mod_Inscripcion { get; set; }

        public string Descr_Mod_Inscripcion { get; set; }

        /// <summary>
        /// Sign-up and confirmation times stay null until each step happens.
        /// </summary>
        public DateTime? Fecha_Hora_Inscribe { get; set; }

        public DateTime? Fecha_Hora_Confirma { get; set; }

        /// <summary>
        /// Confirmed counts are nullable so that "not confirmed" differs from a count of zero.
        /// </summary>
        public byte? Fam_Adultos_Confirma { get; set; }
        public byte? Fam_Ninos_Confirma { get; set; }

        /// <summary>
        /// All family members on record for the employee.
        /// </summary>
        public List<FamiliarEmpleado> FamiliaresEmpleado { get; set; }
        /// <summary>
        /// The family members already signed up for the event.
        /// </summary>
        public List<FamiliarEmpleado> FamiliaresInscritos { get; set; }

        /// <summary>
        /// Result message returned after the sign-up is saved.
        /// </summary>
        public string MsjResult { get; set; }
    }
}
