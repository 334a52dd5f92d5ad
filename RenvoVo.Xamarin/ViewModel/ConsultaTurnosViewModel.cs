/*
 * Lets a user enter a numeric identifier and list their shifts for the current period from
 * ConsultasWebService. ConsultarCommand parses Nip, calls ConsultaTurnos and, on an "Ok" reply,
 * fills the period title, shift collection, name, an empty-period message and the footer query
 * time from a ResultadoTurnos. The visibility properties are computed from the text or collection
 * they describe, and their setters raise both changes together. Focus commands track whether the
 * NIP keyboard is up, and AceptarCommand or the back button returns the screen to its empty state.
 */
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class ConsultaTurnosViewModel : ContentViewModel
    {
        #region " Private Members "

        private System.Windows.Input.ICommand _consultarCommand;
        private System.Windows.Input.ICommand _aceptarCommand;
        private System.Windows.Input.ICommand _notificacionesCommand;

        /// <summary>
        /// True while a query runs; IsNipEnabled and the ConsultarCommand predicate are computed
        /// from it.
        /// </summary>
        private bool _showActivityIndicator;
        private bool _consultado;

        private string _nip;
        private string _titulo;
        private string _nombre;
        private string _fechaConsulta;
        private string _mensaje;
        /// <summary>
        /// Set only by the NIP focus and unfocus commands below.
        /// </summary>
        private bool _isKeyboardVisible;

        /// <summary>
        /// Always replaced as a whole rather than edited, which is what lets the setter keep
        /// IsTurnosVisible current.
        /// </summary>
        private ObservableCollection<TurnosPeriodo> _sourceTurnos;

        #endregion " Private Members "

        #region " Public Methods "

        /// <summary>
        /// Starts unqueried, clears the footer and sets the title of the current view through
        /// Singleton.
        /// </summary>
        public ConsultaTurnosViewModel()
        {
            Consultado = false;

            Singleton.ChangeFooterText("");
            Singleton.ChangeCurrentViewTitle("Consulta de turno");
        }

        #endregion " Public Methods "

        #region " Propiedades "

        #region " Solicitud "

        /// <summary>
        /// Each change re-evaluates ConsultarCommand so the button follows whether any NIP text is
        /// present.
        /// </summary>
        public string Nip
        {
            get { return _nip; }
            set
            {
                if (_nip != value)
                {
                    _nip = value;
                    OnPropertyChanged("Nip");
                    ((Command)ConsultarCommand).ChangeCanExecute();
                }
            }
        }

        public bool IsConsultarEnabled
        {
            get
            {
                return !string.IsNullOrEmpty(Nip) && !ShowActivityIndicator;
            }
        }

        public bool IsNipEnabled
        {
            get
            {
                return !ShowActivityIndicator;
            }
        }

        /// <summary>
        /// Raises IsNipEnabled and re-evaluates ConsultarCommand too, since both derive from this
        /// flag.
        /// </summary>
        public bool ShowActivityIndicator
        {
            get { return _showActivityIndicator; }
            set
            {
                if (_showActivityIndicator != value)
                {
                    _showActivityIndicator = value;
                    OnPropertyChanged("ShowActivityIndicator");
                    OnPropertyChanged("IsNipEnabled");
                    ((Command)ConsultarCommand).ChangeCanExecute();
                }
            }
        }

        public bool Consultado
        {
            get { return _consultado; }
            set
            {
                if (_consultado != value)
                {
                    _consultado = value;
                    OnPropertyChanged("Consultado");
                }
            }
        }

        #endregion " Solicitud "

        #region " Resultado "

        /// <summary>
        /// Raises IsTituloVisible too, so an empty title hides its label.
        /// </summary>
        public string Titulo
        {
            get { return _titulo; }
            set
            {
                if (_titulo != value)
                {
                    _titulo = value;
                    OnPropertyChanged("Titulo");
                    OnPropertyChanged("IsTituloVisible");
                }
            }
        }

        public bool IsTituloVisible
        {
            get { return !string.IsNullOrEmpty(Titulo); }
        }

        public string Nombre
        {
            get { return _nombre; }
            set
            {
                if (_nombre != value)
                {
                    _nombre = value;
                    OnPropertyChanged("Nombre");
                }
            }
        }

        public string FechaConsulta
        {
            get { return _fechaConsulta; }
            set
            {
                if (_fechaConsulta != value)
                {
                    _fechaConsulta = value;
                    OnPropertyChanged("FechaConsulta");
                }
            }
        }

        /// <summary>
        /// Compared by reference, so IsTurnosVisible is raised only when a new collection is
        /// assigned, not when items are added to the current one.
        /// </summary>
        public ObservableCollection<TurnosPeriodo> SourceTurnos
        {
            get { return _sourceTurnos; }
            set
            {
                if (_sourceTurnos != value)
                {
                    _sourceTurnos = value;
                    OnPropertyChanged("SourceTurnos");
                    OnPropertyChanged("IsTurnosVisible");
                }
            }
        }

        /// <summary>
        /// False both for no collection and for an empty one.
        /// </summary>
        public bool IsTurnosVisible
        {
            get { return SourceTurnos != null ? SourceTurnos.Any() : false; }
        }

        /// <summary>
        /// Raises IsMensajeVisible too; the message is visible only when non-empty.
        /// </summary>
        public string Mensaje
        {
            get { return _mensaje; }
            set
            {
                if (_mensaje != value)
                {
                    _mensaje = value;
                    OnPropertyChanged("Mensaje");
                    OnPropertyChanged("IsMensajeVisible");
                }
            }
        }

        public bool IsMensajeVisible
        {
            get { return !string.IsNullOrEmpty(Mensaje); }
        }

        #endregion " Resultado "

        public bool IsKeyboardVisible
        {
            get { return _isKeyboardVisible; }
            set
            {
                if (_isKeyboardVisible != value)
                {
                    _isKeyboardVisible = value;
                    OnPropertyChanged("IsKeyboardVisible");
                }
            }
        }

        #endregion " Propiedades "

        #region " Comandos "

        private System.Windows.Input.ICommand _txtNipFocused;
        /// <summary>
        /// The focus argument is ignored; focusing the NIP entry marks the keyboard visible and
        /// unfocusing it clears the mark.
        /// </summary>
        public System.Windows.Input.ICommand TxtNipFocused
        {
            get { return _txtNipFocused ?? (_txtNipFocused = new Command<FocusEventArgs>((e) => { IsKeyboardVisible = true; })); }
           
        }

        private System.Windows.Input.ICommand _txtNipUnfocused;
        public System.Windows.Input.ICommand TxtNipUnfocused
        {
            get { return _txtNipUnfocused ?? (_txtNipUnfocused = new Command<FocusEventArgs>((e) => { IsKeyboardVisible = false; })); }
        }


        /// <summary>
        /// Created once on first access. Sets the busy flag, parses Nip with int.TryParse ("00123"
        /// gives 123, "12a" fails with a warning), calls ConsultaTurnos and handles only a reply
        /// whose trimmed Mensaje is exactly "Ok". Other replies and exceptions are shown in an
        /// alert, and the busy flag is cleared after the alert is dismissed.
        /// </summary>
        public System.Windows.Input.ICommand ConsultarCommand
        {
            get
            {
                return _consultarCommand ?? (_consultarCommand = new Command(
                async () =>
                {
                    try
                    {
                        ShowActivityIndicator = true;

                        int NIP;

                        if (int.TryParse(Nip, out NIP))
                        {
                            var webServices = new ConsultasWebService();
                            var response = await webServices.ConsultaTurnos(NIP);

                            if (response.Mensaje.Trim().Equals("Ok"))
                            {
                                ResultadoTurnos MyResult = response.Response as ResultadoTurnos;

                                // When Emple_Numero is zero or less, title and list are left as
                                // they are, so after a reset the list stays hidden while name and
                                // footer below still update.
                                if (MyResult.Emple_Numero > 0)
                                {
                                    Titulo = MyResult.TXT_Periodo.Trim();
                                    SourceTurnos = new ObservableCollection<TurnosPeriodo>(MyResult.Turnos);

                                    // An empty period shows a message instead, so IsMensajeVisible
                                    // is true while IsTurnosVisible is false.
                                    if (!SourceTurnos.Any())
                                    {
                                        Mensaje = "No se encontró información en este periodo";
                                    }
                                }

                                Nombre = MyResult.Nombre.Trim();
                                // Same footer format as the assignment screen: "Consultado el "
                                // plus the trimmed time, or empty when the time is blank.
                                FechaConsulta = string.IsNullOrEmpty(MyResult.Fecha_Consulta.Trim()) ? "" : "Consultado el " + MyResult.Fecha_Consulta.Trim();

                                Singleton.ChangeFooterText(FechaConsulta);

                                // Consultado is set before the busy flag clears, so the back
                                // button already resets the screen once input is re-enabled.
                                Consultado = true;
                                ShowActivityIndicator = false;
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", response.Mensaje.Trim(), "Ok");
                                ShowActivityIndicator = false;
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Advertencia", "El NIP ingresado no es valido", "Ok");
                            ShowActivityIndicator = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Ocurrio un error", ex.Message, "Ok");
                        ShowActivityIndicator = false;
                    }

                },
                () =>
                {
                    // Prevents a second query while the async handler is still waiting on the
                    // service.
                    return !string.IsNullOrEmpty(Nip) && !ShowActivityIndicator;
                }));
            }
        }

        /// <summary>
        /// Assigns a new empty collection rather than null, which hides the list through
        /// IsTurnosVisible; emptying title and message hides their labels. Keyboard state and the
        /// view title are not touched.
        /// </summary>
        public System.Windows.Input.ICommand AceptarCommand
        {
            get
            {
                return _aceptarCommand ?? (_aceptarCommand = new Command(
                () =>
                {
                    Nip = "";

                    Nombre = "";

                    Titulo = "";

                    FechaConsulta = "";

                    SourceTurnos = new ObservableCollection<TurnosPeriodo>();

                    Mensaje = "";

                    Singleton.ChangeFooterText("");

                    Consultado = false;

                }));
            }
        }

        #endregion " Comandos "

        /// <summary>
        /// Once a result is shown, back clears the screen through AceptarCommand and returns true
        /// to consume the press; otherwise the base class handles it.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            if (Consultado)
            {
                AceptarCommand.Execute(null);
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }
    }
}
