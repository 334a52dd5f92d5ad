/*
 * Carries a Nombramiento result: query and shift times as preformatted strings, employee name,
 * Nombrado flag, optional skill id and messages.
 */
namespace RenvoVo.Models.Models
{
    public class ResultadoNombramiento
    {
        public string FechaHoraConsulta { get; set; }
        public string FechaHoraTurno { get; set; }
        public string NombreEmpleado { get; set; }
        public bool Nombrado { get; set; }
        public int? IdHabilidad { get; set; }
        public string Mensaje { get; set; }
        public string Aviso { get; set; }
    }
}
