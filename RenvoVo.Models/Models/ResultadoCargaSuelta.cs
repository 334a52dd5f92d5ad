namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad con la información de validación de la carga suelta
    /// </summary>
    public class ResultadoCargaSuelta
    {
        /// <summary>
        /// Loose-cargo check result; the exit date comes as text.
        /// </summary>
        public string PLACAS { get; set; }
        public string ADUANAL { get; set; }
        public string PEDIMENTOS { get; set; }
        public string FECHA_SALIDA { get; set; }
        /// <summary>
        /// Null when no package count was returned.
        /// </summary>
        public int? BULTOS { get; set; }
        public string TERMINAL { get; set; }
        public string ASOCIADA { get; set; }
    }
}
