/*
 * Result of registering a loan: decimal ids, folio, result text and an Aceptado flag.
 */
namespace RenvoVo.Models.Models
{
    public class ResultadoRegistroPrestamo
    {
        public decimal IdPrestamo { get; set; }
        public decimal IdEmpleado { get; set; }
        public string NombreEmpleado { get; set; }
        public string FolioPrestamo { get; set; } 
        public string Resultado { get; set; } 
        public bool Aceptado { get; set; } 
    }
}
