using System;

namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad para captura de datos
    /// </summary>
    public class ConfigReglaNombramiento : ViewModelBase
    {
        public ConfigReglaNombramiento() { }

        /// <summary>
        /// Consecutivo de la regla
        /// </summary>
        public int IdRegla { get; set; }

        /// <summary>
        /// Descripción de la regla 
        /// </summary>
        public string DescripcionRegla { get; set; }


        /// <summary>
        /// Backing value for EsRestrictiva.
        /// </summary>
        private bool _esRestrictiva { get; set; }
        /// <summary>
        /// Indica si la regla es restrictiva
        /// </summary>
        public bool EsRestrictiva
        {
            get { return _esRestrictiva; }
            set
            {
                if (_esRestrictiva != value)
                {
                    _esRestrictiva = value;
                    // Any real change marks the rule as edited, so only the changed rules need to
                    // be sent.
                    Editado = true;
                    OnPropertyChanged("EsRestrictiva");
                }
            }
        }

        /// <summary>
        /// Descripción de la regla para mostrar a usuario
        /// </summary>
        public string ReglaToString
        {
            get
            {
                // Pads the id to two digits, so rule 5 with "Max" reads "Regla 05 Max".
                return "Regla " + this.IdRegla.ToString("00") + " " + this.DescripcionRegla.Trim();
            }
        }

        /// <summary>
        /// Usuario que actualiza
        /// </summary>
        public string Usuario { get; set; }

        /// <summary>
        /// Set to true by the EsRestrictiva setter and never cleared here.
        /// </summary>
        public bool Editado { get; set; }
    }
}
