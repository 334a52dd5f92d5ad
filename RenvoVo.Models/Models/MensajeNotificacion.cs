using System;

namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad que contiene los mensajes a notificar al empleado
    /// </summary>
    public class MensajeNotificacion : ViewModelBase
    {
        /// <summary>
        /// Messages created this way are not marked as new.
        /// </summary>
        public MensajeNotificacion() {
            IsNew = false;
        }
        /// <summary>
        /// Lets the caller mark a message as new, for example a notification that has just arrived.
        /// </summary>
        public MensajeNotificacion(bool isnew)
        {
            IsNew = isnew;
        }
        /// <summary>Numero de empleado a filtrar</summary>
        public int Num_Empleado { get; set; }

        /// <summary>Consecutivo de los mensajes</summary>
        public decimal Id_Mensaje { get; set; }

        /// <summary>Titulo del mensaje</summary> 
        public string Titulo_Mensaje { get; set; }

        /// <summary>Mensaje</summary>
        public string Mensaje { get; set; }

        /// <summary>Id del Tipo de Notificación </summary>
        public int Id_TipoMensaje { get; set; }

        /// <summary>Clave TipoNotificación</summary>
        public string Clave_TipoNotificacion { get; set; }

        /// <summary>Fecha y Hora de Envio </summary>
        public DateTime? FechaHora_Envio { get; set; }

        /// <summary>Estatus</summary>
        public int Id_Estatus { get; set; }

        /// <summary>Clave del Estatus</summary>
        public string Clave_Estatus { get; set; }

        /// <summary>Descripción del Estatus</summary> 
        public string Descr_Estatus { get; set; }

        /// <summary>
        /// Nullable because not every message relates to a staff shift.
        /// </summary>
        public decimal? Id_Turno_Personal { get; set; }

        public string Hyperlink_Url { get; set; }

        /// <summary>
        /// A link is shown only when the URL has some character other than whitespace.
        /// </summary>
        public bool Hyperlink { get { return !string.IsNullOrWhiteSpace(Hyperlink_Url); } }

        /// <summary>
        /// Send time as text, or an empty string when the message has no send time.
        /// </summary>
        public string HoraEnvio => FechaHora_Envio?.ToString("dd/MMM/yyyy HH:mm tt") ?? "";

        private bool _visto;
        /// <summary>
        /// Raises a change event only on a real change, so a bound seen marker updates at once.
        /// </summary>
        public bool Visto
        {
            get { return _visto; }
            set
            {
                if (_visto != value)
                {
                    _visto = value;
                    OnPropertyChanged("Visto");
                }
            }
        }

        private bool _isNew;
        /// <summary>
        /// Raises a change event only on a real change, so a bound new-message badge updates at
        /// once.
        /// </summary>
        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                if (_isNew != value)
                {
                    _isNew = value;
                    OnPropertyChanged("IsNew");
                }
            }
        }
    }
}
