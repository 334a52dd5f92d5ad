/*
 * Container lookup result whose fields, times included, are all strings, so any parsing or
 * formatting is left to callers.
 */
namespace RenvoVo.Models.Models
{
    public class ResultadoContenedor
    {
        public string CONTENEDOR { get; set; }
        public string TIME_OUT { get; set; }
        public string CATEGORY { get; set; }
        public string RECINTO_TIT { get; set; }
        public string AGENT_NAME { get; set; }
        public string PAQUETE { get; set; }
        public string TERMINAL { get; set; }
        public string ASOCIADA { get; set; }
    }
}
