/*
 * Shift results for an employee and period, where each shift can list reprogrammings;
 * TieneReprogramacion is true only for a non-null, non-empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenvoVo.Models.Models
{
    public class ResultadoTurnos
    {
        public ResultadoTurnos()
        {
            // Starts empty, so a fresh instance enumerates no shifts instead of holding null; the
            // setter can still assign null.
            Turnos = new List<TurnosPeriodo>();
            // Stamped once from the local clock in day/month/year 24-hour form and not refreshed
            // afterwards.
            Fecha_Consulta = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
        }

        public decimal Emple_Numero { get; set; }
        public string Nombre { get; set; }
        public int Per_id { get; set; }
        public string TXT_Periodo { get; set; }
        public string Fecha_Consulta { get;  set; }
        public IEnumerable<TurnosPeriodo> Turnos { get; set; }
    }

    public class TurnosPeriodo
    {
        public string Categoria { get; set; }
        public string Fecha { get; set; }
        public int Horas { get; set; }

        /// <summary>
        /// A null list gives false through the null-coalescing fallback.
        /// </summary>
        public bool TieneReprogramacion => Reprogramacion?.Any() ?? false;
        public List<TurnoReprogramacion> Reprogramacion { get; set; }
    }

    public class TurnoReprogramacion
    {
        public string Area { get; set; }
        public string Habilidad { get; set; }
        public int Horas { get; set; }
    }
}
