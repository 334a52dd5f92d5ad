/*
 * Carries an employee's number and name, an access key type and a message.
 */
namespace RenvoVo.Models.Models
{
    public class DatosAcceso
    {
        public int Num_Empleado { get; set; }

        public string Nombre_Empleado { get; set; }

        public string TipoLlaveAcceso { get; set; }

        public string Mensaje { get; set; }
    }
}
