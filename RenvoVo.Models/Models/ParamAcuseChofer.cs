/*
 * Carries an employee id and an acknowledgment string for a driver.
 */
namespace RenvoVo.Models.Models
{
    public class ParamAcuseChofer
    {
        public int IdEmpleado { get; set; }
        public string Acuse { get; set; }
    }
}
