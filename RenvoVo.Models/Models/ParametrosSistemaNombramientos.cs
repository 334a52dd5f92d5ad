namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad con los parametros del sistema de nombramientos
    /// </summary>
    public class ParametrosSistemaNombramientos
    {
        /// <summary>
        /// No de horas de descanso
        /// </summary>
        public byte Par_Horas_De_Descanso { get; set; }
        
        /// <summary>
        /// Máximo de turnos
        /// </summary>
        public byte Max_Turnos { get; set; }
        
        /// <summary>
        /// Máximo dis turnos diurnos continuos
        /// </summary>
        public byte Max_Turnos_Diurnos_Continuos { get; set; }
        
        /// <summary>
        /// Máximo de turnos mixto contiuos
        /// </summary>
        public byte Max_Turnos_Mixto_Continuos { get; set; }
        
        /// <summary>
        /// Máximo de turnos nocturnos
        /// </summary>
        public byte Max_Turnos_Nocturnos { get; set; }
        
        /// <summary>
        /// Maximo de festivos continuos
        /// </summary>
        public byte Max_Festivos_Continuos { get; set; }
        
        /// <summary>
        /// Maximo de dias para reingeso de habilidad posterior a la liberación de turno
        /// </summary>
        public byte Dias_Max_Reingreso_Hab { get; set; }
        
        /// <summary>
        /// Minimo de horas para ser considerado como buen empleado
        /// </summary>
        public byte Par_Promedio_Hrs { get; set; }
        
        /// <summary>
        /// Permitir liberar  todos los turnos
        /// </summary>
        public bool Liberar_Todos_Los_Turnos { get; set; }
        
        /// <summary>
        /// Dias permitidos para capturar requisiciones de periodos atras
        /// </summary>
        public int Max_Dias_Captura_Requisiciones { get; set; }

        /// <summary>
        /// Permiso para Consultar
        /// </summary>
        public bool Permiso_Consultar { get; set; }

        /// <summary>
        /// Permiso para Editar
        /// </summary>
        public bool Permiso_Editar { get; set; }

        /// <summary>
        /// Permiso para Edita captura de requisiciones
        /// </summary>
        public bool Permiso_Editar_Captura_Requis { get; set; }

        /// <summary>
        /// Permiso para editar Liberación de Turnos
        /// </summary>
        public bool Permiso_Editar_Libera_Turnos { get; set; }

        /// <summary>
        /// Permiso para editar Nombramientos en Proceso
        /// </summary>
        public bool Permiso_Editar_Hr_Nom_Proceso { get; set; }

        /// <summary>
        /// User id for the appointments system.
        /// </summary>
        public string ID_Usuario_Nombramientos { get; set; }

    }
}
