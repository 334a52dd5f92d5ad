/*
 * The events screen. Inicializar loads the employee's events with GetEventos into SourceEventos.
 * Tapping one sets EventoSelected, which shows it with the sign-up modes of its activities
 * (Modalidades); back returns to the list. InscribirCommand checks that the family counts are
 * numbers, posts the sign-up with PostEventoEmpleado and shows the service's result text, or its
 * error.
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
    /// <summary>
    /// While EventoSelected is null the list shows. Once it is set, InscribirCommand builds the
    /// sign-up from EventoSelected, ModalidadSelected, Adultos and Ninos.
    /// </summary>
    public class EventosViewModel : ContentViewModel
    {
        #region Declaraciones
        ObservableCollection<Evento> _sourceEventos = new ObservableCollection<Evento>();
        Evento _eventoSelected;
        EventoModalidadInscripcion _modalidadSelected;
        /// <summary>
        /// Adultos and Ninos are kept as the entries' raw text and are only parsed when the sign-up
        /// is sent.
        /// </summary>
        string _adultos = "0";
        string _ninos = "0";
        bool _showActivityIndicator;
        ICommand _selectEventoCommand;
        ICommand _inscribirCommand;
        #endregion Declaraciones

        #region Propiedades

        public ObservableCollection<Evento> SourceEventos
        {
            get
            {
                return _sourceEventos;
            }
            set
            {
                // The whole collection is replaced on each load, and the change is raised only for
                // a different instance.
                if (_sourceEventos != value)
                {
                    _sourceEventos = value;
                    OnPropertyChanged("SourceEventos");
                }
            }
        }

        /// <summary>
        /// Null while the list shows; set when an event is tapped.
        /// </summary>
        public Evento EventoSelected
        {
            get
            {
                return _eventoSelected;
            }
            set
            {
                // The comparison is by reference, so tapping the event that is already selected
                // raises nothing.
                if (_eventoSelected != value)
                {
                    _eventoSelected = value;
                    OnPropertyChanged("EventoSelected");
                    // Both are derived from the selected event, so their changes are raised here.
                    OnPropertyChanged("IsEventoSelected");
                    OnPropertyChanged("Modalidades");
                }
            }
        }

        public bool IsEventoSelected
        {
            get
            {
                return EventoSelected != null;
            }
        }

        public List<EventoModalidadInscripcion> Modalidades
        {
            get
            {
                // The modes of all activities are flattened, and an activity with a null list adds
                // none. Example: activities with 2 and 1 modes give 3 items. The result is null
                // with no event or no activities, and each get builds a new list.
                return EventoSelected?.Actividades_Evento?.SelectMany(a => a.Cat_Modalidad_Inscribe ?? new List<EventoModalidadInscripcion>()).ToList();
            }
        }

        /// <summary>
        /// This may stay null, in which case the sign-up sends a null mode id and description.
        /// </summary>
        public EventoModalidadInscripcion ModalidadSelected
        {
            get
            {
                return _modalidadSelected;
            }
            set
            {
                if (_modalidadSelected != value)
                {
                    _modalidadSelected = value;
                    OnPropertyChanged("ModalidadSelected");
                }
            }
        }

        public string Adultos
        {
            get
            {
                return _adultos;
            }
            set
            {
                if (_adultos != value)
                {
                    _adultos = value;
                    OnPropertyChanged("Adultos");
                }
            }
        }

        public string Ninos
        {
            get
            {
                return _ninos;
            }
            set
            {
                if (_ninos != value)
                {
                    _ninos = value;
                    OnPropertyChanged("Ninos");
                }
            }
        }

        public bool ShowActivityIndicator
        {
            get
            {
                return _showActivityIndicator;
            }
            set
            {
                if (_showActivityIndicator != value)
                {
                    _showActivityIndicator = value;
                    OnPropertyChanged("ShowActivityIndicator");
                }
            }
        }

        #endregion Propiedades

        #region Comandos

        public ICommand SelectEventoCommand
        {
            get
            {
                // Created once on first get. The tapped Evento arrives as the command parameter.
                return _selectEventoCommand ?? (_selectEventoCommand = new Command<Evento>(evento => EventoSelected = evento));
            }
        }

        public ICommand InscribirCommand
        {
            get
            {
                // The async lambda runs without being awaited by Command, so every failure has to
                // be caught inside it.
                return _inscribirCommand ??
                    (_inscribirCommand = new Command(async () =>
                    {
                        try
                        {
                            // byte.TryParse accepts only whole numbers 0 to 255, so "", "-1",
                            // "2.5" or "256" show the alert, and no request is sent.
                            if (!byte.TryParse(Adultos, out byte adultos) || !byte.TryParse(Ninos, out byte ninos))
                            {
                                await Application.Current.MainPage.DisplayAlert("Error", "Los familiares deben ser números", "Ok");
                                return;
                            }

                            // The indicator is turned on only after validation, so the early
                            // return above never leaves it showing.
                            ShowActivityIndicator = true;

                            // With no event selected, reading Id_Evento throws, and the catch
                            // below shows that message.
                            EventoEmpleado inscripcion = new EventoEmpleado
                            {
                                Id_Evento = EventoSelected.Id_Evento,
                                Num_Empleado = NumEmpleado(),
                                Fam_Adultos = adultos,
                                Fam_Ninos = ninos,
                                Id_Mod_Inscripcion = ModalidadSelected?.Id_Modalidad_Inscripcion,
                                Descr_Mod_Inscripcion = ModalidadSelected?.Descr_Modalidad_Inscripcion
                            };

                            ConsultasWebService consultasWebService = new ConsultasWebService();
                            ResponseClient respuesta = await consultasWebService.PostEventoEmpleado(inscripcion);

                            // An Ok answer carries the result text; any other Mensaje is the error.
                            string mensaje = respuesta.Mensaje.Trim().Equals("Ok") ? (respuesta.Response as EventoEmpleado)?.MsjResult : respuesta.Mensaje.Trim();
                            // When the answer is Ok but Response is not an EventoEmpleado, the
                            // as-cast gives null and the alert shows no text.
                            await Application.Current.MainPage.DisplayAlert("Eventos", mensaje, "Ok");

                            // DisplayAlert is awaited, so the indicator stays on until the alert
                            // is dismissed.
                            ShowActivityIndicator = false;
                        }
                        catch (Exception e)
                        {
                            await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                            ShowActivityIndicator = false;
                        }
                    }));
            }
        }

        #endregion Comandos

        #region Métodos

        public async Task Inicializar()
        {
            // The footer and title change before loading, so they update even when the load fails.
            Singleton.ChangeFooterText("");
            Singleton.ChangeCurrentViewTitle("Eventos");
            try
            {
                ShowActivityIndicator = true;

                ConsultasWebService consultasWebService = new ConsultasWebService();
                ResponseClient respuesta = await consultasWebService.GetEventos(NumEmpleado());

                if (respuesta.Mensaje.Trim().Equals("Ok"))
                {
                    // If Response is not a List<Evento>, the as-cast gives null, the collection
                    // constructor throws, and the catch shows the error.
                    SourceEventos = new ObservableCollection<Evento>(respuesta.Response as List<Evento>);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Ocurrio un error", respuesta.Mensaje.Trim(), "Ok");
                }

                // Reached after either branch, so the indicator goes off whether the load
                // succeeded or the error was shown.
                ShowActivityIndicator = false;
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                ShowActivityIndicator = false;
            }
        }

        /// <summary>
        /// A missing NumEmpleado key or a non-numeric value throws here. Both callers call it
        /// inside their try blocks, so the error is shown as an alert.
        /// </summary>
        private static int NumEmpleado()
        {
            return int.Parse(Application.Current.Properties["NumEmpleado"].ToString());
        }

        /// <summary>
        /// With an event shown, back returns to the list.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            if (!IsEventoSelected)
            {
                // False tells the caller the press was not handled here.
                return false;
            }
            // Clearing the selection also raises IsEventoSelected and Modalidades, which switches
            // the view back to the list.
            EventoSelected = null;
            return true;
        }

        #endregion Métodos
    }
}
