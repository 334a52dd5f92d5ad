/*
 * Request parameters for token activation: employee number, activation key, NIP, token and app
 * version.
 */
namespace RenvoVo.Models.Models
{
    public class ParamActivacionToken
    {
        public int Num_Empleado { get; set; }

        public string LlaveActivacion { get; set; }

        public string NIP { get; set; }

        public string Token { get; set; }

        public string VersionApp { get; set; }
    }
}
