/*
 * Bindable record of one date with day and night flags; each setter raises a change notification
 * through the inherited OnPropertyChanged only when the value actually differs.
 */
using System;

namespace RenvoVo.Models.Models
{
    public class FechaChofer : ViewModelBase
    {
        public FechaChofer() { }

        /// <summary>
        /// Both flags start false here, so the flag setters raise nothing, since the fields already
        /// hold false.
        /// </summary>
        public FechaChofer(DateTime fecha)
        {
            Fecha = fecha;
            Dia = false;
            Noche = false;
        }

        public FechaChofer(DateTime fecha, bool dia, bool noche)
        {
            Fecha = fecha;
            Dia = dia;
            Noche = noche;
        }

        private bool _dia;
        public bool Dia
        {
            get { return _dia; }
            set
            {
                // The equality check skips the notification when the same value is assigned again.
                if (_dia != value)
                {
                    _dia = value;
                    OnPropertyChanged("Dia");
                }
            }
        }

        private bool _noche;
        public bool Noche
        {
            get { return _noche; }
            set
            {
                if (_noche != value)
                {
                    _noche = value;
                    OnPropertyChanged("Noche");
                }
            }
        }

        private DateTime _fecha;
        public DateTime Fecha
        {
            get { return _fecha; }
            set
            {
                // DateTime comparison includes the time of day, so the same date with a different
                // time counts as a change.
                if (_fecha != value)
                {
                    _fecha = value;
                    OnPropertyChanged("Fecha");
                }
            }
        }
    }
}
