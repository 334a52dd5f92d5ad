/*
 * Pairs a registration mode's numeric id with its description.
 */
namespace RenvoVo.Models.Models
{
    public class EventoModalidadInscripcion
    {
        public int Id_Modalidad_Inscripcion { get; set; }

        public string Descr_Modalidad_Inscripcion{ get; set; }
    }
}
