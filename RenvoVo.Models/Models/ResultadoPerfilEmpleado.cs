using System;
using System.Collections.Generic;

namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad con el perfil de empleado
    /// </summary>
    public class ResultadoPerfilEmpleado
    {

        /// <summary>
        /// No. de Empleado acceso
        /// </summary>
        public int NumEmpleado { get; set; }

        /// <summary>
        /// Nombre del empleado
        /// </summary>
        public string NombreEmpleado { get; set; }

        /// <summary>
        /// Foto de perfil (bytes)
        /// </summary>
        public byte[] Foto { get; set; }

        /// <summary>
        /// Fecha de la última actualización de imagen
        /// </summary>
        public DateTime? FechaFoto { get; set; }

        /// <summary>
        /// Número de telefono
        /// </summary>
        public string NumTelefono { get; set; }

        /// <summary>
        /// Id de la Parada asignada al empleado
        /// </summary>
        public int IDParadaOficial { get; set; }

        /// <summary>
        /// Ultima Hora de Entrada registrada
        /// </summary>
        public byte HorarioEntrada { get; set; }

        /// <summary>
        /// Información relacionada al empleado
        /// </summary>
        public string Informacion { get; set; }

        /// <summary>
        /// Catalogo de Rutas y Paradas vigentes
        /// </summary>
        public List<ResultadoCatTransporte> CatTransporte { get; set; }

        /// <summary>
        /// Entry hours the employee can choose from, held as bytes.
        /// </summary>
        public List<byte> CatHorarioEntrada { get; set; }

        /// <summary>
        /// Indica que el campo Foto es editable
        /// </summary>
        public bool CambiarFoto { get; set; }

        /// <summary>
        /// Indica que el Telefono es editable
        /// </summary>
        public bool CambiarTelefono { get; set; }

        /// <summary>
        /// Indica que la Ruta y Parada son editables
        /// </summary>
        public bool CambiarRutaParada { get; set; }

        /// <summary>
        /// Indica que el Comentario es editable
        /// </summary>
        public bool CambiarComentario { get; set; }

        /// <summary>
        /// Indica que el horario de entrada es visible y editable 
        /// </summary>
        public bool CambiarHorarioEntrada { get; set; }

        /// <summary>
        /// Indica que el QR es editable
        /// </summary>
        public bool CambiarQR { get; set; }

        /// <summary>
        /// Indica que el horario de entrada es visible
        /// </summary>
        public bool VisibleHorarioEntrada { get; set; }

        /// <summary>
        /// Indica que en entidad InformacionAdicional es visible
        /// </summary>
        public bool VisibleInformacion { get; set; }

        /// <summary>
        /// Indica que en entidad comentario es visible
        /// </summary>
        public bool VisibleComentario { get; set; }

        /// <summary>
        /// Indica que el QR es visible
        /// </summary>
        public bool VisibleQR { get; set; }

        /// <summary>
        /// QR code text, used together with VisibleQR and CambiarQR.
        /// </summary>
        public string Codigo_QR { get; set; }
    }
}
