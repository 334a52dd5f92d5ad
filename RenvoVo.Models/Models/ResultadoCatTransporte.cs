namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad para el catalogo de Rutas y Paradas
    /// </summary>
    public class ResultadoCatTransporte
    {
        /// <summary>
        /// One stop on a route; Orden gives the stop's position along the route.
        /// </summary>
        public int IdRuta { get; set; }
        public string Ruta { get; set; }
        public int IdParada { get; set; }
        public string Parada { get; set; }
        public int Orden { get; set; }
    }
}
