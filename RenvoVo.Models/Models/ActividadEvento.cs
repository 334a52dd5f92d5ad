/*
 * Holds one activity of an event, with read-only properties that turn its optional description and
 * start and end times into display strings and visibility flags.
 */
using System;
using System.Collections.Generic;

namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Actividad de un evento
    /// </summary>
    public class ActividadEvento
    {
        public int Id_Actividad { get; set; }

        public string Clave_Actividad { get; set; }

        public string Nombre_Actividad  { get; set; }

        public string Descr_Actividad_Evento  { get; set; }

        public bool Incluye_Familiares { get; set; }

        public bool TextDescripcionVisible
        {
            get
            {
                // Whitespace-only text still counts as visible, since only null and empty are
                // tested.
                return !string.IsNullOrEmpty(Descr_Actividad_Evento);
            }
        }

        public DateTime? Fecha_Hora_Inicio  { get; set; }

        /// <summary>
        /// Null gives an empty string; MMM and tt follow the current culture.
        /// </summary>
        public string Fecha_Hora_Inicio_Str => Fecha_Hora_Inicio?.ToString("dd/MMM/yyyy HH:mm tt") ?? "";

        public DateTime? Fecha_Hora_Fin { get; set; }

        public string Fecha_Hora_Fin_Str=> Fecha_Hora_Fin?.ToString("dd/MMM/yyyy HH:mm tt") ?? "";

        /// <summary>
        /// Either date being set is enough to show the date area.
        /// </summary>
        public bool FechaVisible { get { return Fecha_Hora_Inicio != null || Fecha_Hora_Fin != null; } }

        public List<EventoModalidadInscripcion> Cat_Modalidad_Inscribe {get;set;}
    }


}
