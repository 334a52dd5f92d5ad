namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad usada para guardar cambios en el perfil de empleados
    /// </summary>
    public class ParamPerfilEmpleado
    {
        /// <summary>
        /// Profile changes to save; the nullable stop and entry hour can be left out.
        /// </summary>
        public int NumEmpleado { get; set; }
        public byte[] Foto { get; set; }
        public string NumTelefono { get; set; }
        public int? IDParadaOficial { get; set; }
        public byte? HorarioEntrada { get; set; }
        public string Comentarios { get; set; }
    }
}
