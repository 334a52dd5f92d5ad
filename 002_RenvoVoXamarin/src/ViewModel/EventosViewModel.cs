/*
 * The events screen: lists the employee's events, shows the tapped one with its activities, and
 * signs the employee up for it with the family counts and the chosen sign-up mode.
 */
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class EventosViewModel : ContentViewModel
    {
        ObservableCollection<Evento> _sourceEventos = new ObservableCollection<Evento>();
        Evento _eventoSelected;
        EventoModalidadInscripcion _modalidadSelected;
        bool _showActivityIndicator;
        ICommand _selectEventoCommand;
        ICommand _inscribirCommand;

        public ObservableCollection<Evento> SourceEventos
        {
            get => _sourceEventos;
            set { _sourceEventos = value; OnPropertyChanged(); }
        }

        /// <summary>Null while the list shows; set when an event is tapped.</summary>
        public Evento EventoSelected
        {
            get => _eventoSelected;
            set
            {
                _eventoSelected = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsEventoSelected));
                OnPropertyChanged(nameof(Modalidades));
            }
        }

        public bool IsEventoSelected => EventoSelected != null;

        public List<EventoModalidadInscripcion> Modalidades =>
            EventoSelected?.Actividades_Evento?.SelectMany(a => a.Cat_Modalidad_Inscribe ?? new List<EventoModalidadInscripcion>()).ToList();

        public EventoModalidadInscripcion ModalidadSelected
        {
            get => _modalidadSelected;
            set { _modalidadSelected = value; OnPropertyChanged(); }
        }

        public string Adultos { get; set; } = "0";
        public string Ninos { get; set; } = "0";

        public bool ShowActivityIndicator
        {
            get => _showActivityIndicator;
            set { _showActivityIndicator = value; OnPropertyChanged(); }
        }

        public ICommand SelectEventoCommand => _selectEventoCommand ?? (_selectEventoCommand = new Command<Evento>(evento => EventoSelected = evento));

        public ICommand InscribirCommand => _inscribirCommand ?? (_inscribirCommand = new Command(async () => await Inscribir()));

        public async Task Inicializar()
        {
            Singleton.ChangeFooterText("");
            Singleton.ChangeCurrentViewTitle("Eventos");
            try
            {
                ShowActivityIndicator = true;
                var response = await new ConsultasWebService().GetEventos(NumEmpleado());
                if (response.Mensaje.Trim() == "Ok")
                    SourceEventos = new ObservableCollection<Evento>(response.Response as List<Evento>);
                else
                    await Application.Current.MainPage.DisplayAlert("Ocurrio un error", response.Mensaje.Trim(), "Ok");
            }
            finally
            {
                ShowActivityIndicator = false;
            }
        }

        private static int NumEmpleado() => int.Parse(Application.Current.Properties["NumEmpleado"].ToString());

        private async Task Inscribir()
        {
            if (!byte.TryParse(Adultos, out byte adultos) || !byte.TryParse(Ninos, out byte ninos))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Los familiares deben ser números", "Ok");
                return;
            }
            try
            {
                ShowActivityIndicator = true;
                var inscripcion = new EventoEmpleado
                {
                    Id_Evento = EventoSelected.Id_Evento,
                    Num_Empleado = NumEmpleado(),
                    Fam_Adultos = adultos,
                    Fam_Ninos = ninos,
                    Id_Mod_Inscripcion = ModalidadSelected?.Id_Modalidad_Inscripcion,
                    Descr_Mod_Inscripcion = ModalidadSelected?.Descr_Modalidad_Inscripcion
                };
                var response = await new ConsultasWebService().PostEventoEmpleado(inscripcion);
                var mensaje = response.Mensaje.Trim() == "Ok" ? (response.Response as EventoEmpleado)?.MsjResult : response.Mensaje.Trim();
                await Application.Current.MainPage.DisplayAlert("Eventos", mensaje, "Ok");
            }
            finally
            {
                ShowActivityIndicator = false;
            }
        }

        /// <summary>With an event shown, back returns to the list.</summary>
        public override bool OnBackButtonPressed()
        {
            if (!IsEventoSelected) return false;
            EventoSelected = null;
            return true;
        }
    }
}
