/*
 * Lets a user enter a numeric identifier, look up an assignment result through
 * ConsultasWebService, and expose that result as bindable text and visibility properties.
 * ConsultarCommand parses Nip and queries the service; on an "Ok" reply it passes the
 * ResultadoNombramiento to MostrarResultadoConsulta, which fills the fields through one of three
 * branches and pushes the query time to the footer through Singleton. Inicializar runs the same
 * display path by employee and shift id when the screen opens from a notification, and marks the
 * notification as read on success. AceptarCommand clears everything and, after a notification,
 * returns to the menu; the back button goes through AceptarCommand once a result is on screen.
 */
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class ConsultaNombramientoViewModel : ContentViewModel
    {
        #region " Private Members "

        private System.Windows.Input.ICommand _consultarCommand;
        private System.Windows.Input.ICommand _aceptarCommand;
        private System.Windows.Input.ICommand _notificacionesCommand;

        /// <summary>
        /// True from the moment a query starts until its result or error is handled; both
        /// IsNipEnabled and the ConsultarCommand predicate derive from it.
        /// </summary>
        private bool _showActivityIndicator;
        /// <summary>
        /// Set only once a result has been displayed; OnBackButtonPressed uses it to decide between
        /// resetting the screen and normal back navigation.
        /// </summary>
        private bool _consultado;

        private string _nip;
        private string _nombre;
        private string _resultado;
        private string _fechaConsulta;
        private string _fechaNombrado;
        private string _imgCategoria;
        private string _imgAviso;
        private string _aviso;

        private bool _nombreVisible;
        private bool _resultadoVisible;
        private bool _fechaConsultaVisible;
        private bool _fechaNombradoVisible;
        private bool _avisoVisible;
        private bool _imgCategoriaVisible;
        private bool _imgAvisoVisible;       

        /// <summary>
        /// Set by Inicializar when the screen opens for an employee from a notification;
        /// AceptarCommand reads it to go back to the menu and clears it.
        /// </summary>
        private bool _isNotification;


        #endregion " Private Members "
        #region " Private Methods "

        /// <summary>
        /// Fills display fields only and never clears them, so it relies on AceptarCommand having
        /// reset the screen before. Every call ends by clearing the busy flag and setting
        /// Consultado, so each successful query leaves the screen in its result state.
        /// </summary>
        private void MostrarResultadoConsulta(ResultadoNombramiento result)
        {
            // Assigned case: name, message and shift date are shown; the notice and category image
            // follow their own rules below.
            if (result.Nombrado)
            {
                Nombre = result.NombreEmpleado?.Trim();
                NombreVisible = true;

                Resultado = result.Mensaje?.Trim();
                ResultadoVisible = true;

                FechaNombrado = result.FechaHoraTurno?.Trim();
                FechaNombradoVisible = true;

                // No separate flag is set here because AvisoVisible is computed from the text, so
                // a null or empty notice stays hidden.
                Aviso = result.Aviso?.Trim();

                // The image name pads the id to two digits: 7 gives "imgCat_07", 12 gives
                // "imgCat_12", and 123 stays "imgCat_123" since PadLeft never truncates. Without a
                // value the category image flag is left as it was.
                if (result.IdHabilidad.HasValue)
                {
                    ImgCategoria = "imgCat_" + result.IdHabilidad.Value.ToString()?.PadLeft(2, '0');
                    ImgCategoriaVisible = true;
                }
            }
            else if (result.Mensaje.Trim().Contains("proceso"))
            {   //El proceso de asignación de unidad en curso del aspirante
                // String.Contains is case-sensitive, so only a message containing lower-case
                // "proceso" takes this branch and gets the in-progress image.
                Resultado = result.Mensaje.Trim();
                ResultadoVisible = true;

                ImgAviso = "EnProceso.png";
                ImgAvisoVisible = true;
            }
            else
            {
                // Any other unassigned message is shown with the error image instead.
                ImgAviso = "Error.png";
                ImgAvisoVisible = true;

                Resultado = result.Mensaje.Trim();
                ResultadoVisible = true;
            }

            //Footer
            FechaConsulta = string.IsNullOrEmpty(result.FechaHoraConsulta.Trim()) ? "" : "Consultado el " + result.FechaHoraConsulta.Trim();
            // The footer gets "Consultado el " plus the trimmed time, or an empty string when the
            // service sent a blank time.
            Singleton.ChangeFooterText(FechaConsulta);

            // Clearing the flag re-enables the NIP entry and re-evaluates ConsultarCommand through
            // the setter.
            ShowActivityIndicator = false;
            Consultado = true;

        }

        #endregion " Private Methods "
        #region " Public Methods "

        /// <summary>
        /// Starts in the unqueried state and empties the footer so text from a previous screen does
        /// not remain.
        /// </summary>
        public ConsultaNombramientoViewModel()
        {
            Consultado = false;

            Singleton.ChangeFooterText("");
        }

        #endregion " Public Methods "


        /// <summary>
        /// Each change re-runs the ConsultarCommand predicate, so the button turns on as soon as
        /// any text is typed and off when it is cleared.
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

        /// <summary>
        /// Same condition as the ConsultarCommand predicate: non-empty NIP and no query in
        /// progress.
        /// </summary>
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
        /// Besides its own change, raises IsNipEnabled and re-evaluates ConsultarCommand, since
        /// both are computed from this flag.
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

        public bool NombreVisible
        {
            get { return _nombreVisible; }
            set
            {
                if (_nombreVisible != value)
                {
                    _nombreVisible = value;
                    OnPropertyChanged("NombreVisible");
                }
            }
        }

        public string Resultado
        {
            get { return _resultado; }
            set
            {
                if (_resultado != value)
                {
                    _resultado = value;
                    OnPropertyChanged("Resultado");
                }
            }
        }

        public bool ResultadoVisible
        {
            get { return _resultadoVisible; }
            set
            {
                if (_resultadoVisible != value)
                {
                    _resultadoVisible = value;
                    OnPropertyChanged("ResultadoVisible");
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

        public bool FechaConsultaVisible
        {
            get { return _fechaConsultaVisible; }
            set
            {
                if (_fechaConsultaVisible != value)
                {
                    _fechaConsultaVisible = value;
                    OnPropertyChanged("FechaConsultaVisible");
                }
            }
        }

        public string FechaNombrado
        {
            get { return _fechaNombrado; }
            set
            {
                if (_fechaNombrado != value)
                {
                    _fechaNombrado = value;
                    OnPropertyChanged("FechaNombrado");
                }
            }
        }

        public bool FechaNombradoVisible
        {
            get { return _fechaNombradoVisible; }
            set
            {
                if (_fechaNombradoVisible != value)
                {
                    _fechaNombradoVisible = value;
                    OnPropertyChanged("FechaNombradoVisible");
                }
            }
        }

        public string Aviso
        {
            get { return _aviso; }
            set
            {
                if (_aviso != value)
                {
                    _aviso = value;
                    OnPropertyChanged("Aviso");
                    OnPropertyChanged("AvisoVisible");
                }
            }
        }

        /// <summary>
        /// Derived from Aviso; the Aviso setter raises this change alongside its own.
        /// </summary>
        public bool AvisoVisible
        {
            get { return !string.IsNullOrEmpty(Aviso); }
        }

        public string ImgCategoria
        {
            get { return _imgCategoria; }
            set
            {
                if (_imgCategoria != value)
                {
                    _imgCategoria = value;
                    OnPropertyChanged("ImgCategoria");
                }
            }
        }

        public bool ImgCategoriaVisible
        {
            get { return _imgCategoriaVisible; }
            set
            {
                if (_imgCategoriaVisible != value)
                {
                    _imgCategoriaVisible = value;
                    OnPropertyChanged("ImgCategoriaVisible");
                }
            }
        }

        public string ImgAviso
        {
            get { return _imgAviso; }
            set
            {
                if (_imgAviso != value)
                {
                    _imgAviso = value;
                    OnPropertyChanged("ImgAviso");
                }
            }
        }

        public bool ImgAvisoVisible
        {
            get { return _imgAvisoVisible; }
            set
            {
                if (_imgAvisoVisible != value)
                {
                    _imgAvisoVisible = value;
                    OnPropertyChanged("ImgAvisoVisible");
                }
            }
        }

        /// <summary>
        /// Created once on first access. The handler sets the busy flag, parses Nip with
        /// int.TryParse ("00123" gives 123; "12a" or "3000000000", beyond int range, fail and show
        /// a warning), then calls the service. Only a reply whose trimmed Mensaje is exactly "Ok"
        /// is displayed; any other reply or exception is shown in an alert, and the busy flag is
        /// cleared only after the alert is dismissed, keeping the button disabled meanwhile.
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
                            var response = await webServices.ConsultaNombramiento(NIP);

                            if (response.Mensaje.Trim().Equals("Ok"))
                            {
                                // The "as" cast gives null when Response is another type; the
                                // exception that then rises inside MostrarResultadoConsulta is
                                // handled by the catch below.
                                var MyResult = response.Response as ResultadoNombramiento;

                                //Entrego el resultado de la consulta para ser mostrado
                                MostrarResultadoConsulta(MyResult);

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
                    // Blocks a second concurrent query, because the async handler returns to the
                    // command before the service call ends.
                    return !string.IsNullOrEmpty(Nip) && !ShowActivityIndicator;
                }));
            }
        }

        /// <summary>
        /// Resets every text to empty and every flag to hidden, and clears the footer. There is no
        /// predicate, so it always runs; emptying Nip also disables ConsultarCommand through the
        /// Nip setter.
        /// </summary>
        public System.Windows.Input.ICommand AceptarCommand
        {
            get
            {
                return _aceptarCommand ?? (_aceptarCommand = new Command(
                () =>
                {
                    Nip = "";

                    Consultado = false;

                    Nombre = "";
                    NombreVisible = false;

                    Resultado = "";
                    ResultadoVisible = false;

                    FechaConsulta = "";
                    FechaConsultaVisible = false;

                    FechaNombrado = "";
                    FechaNombradoVisible = false;

                    ImgCategoria = "";
                    ImgCategoriaVisible = false;

                    // Emptying the notice is enough to hide it, because AvisoVisible is derived
                    // from it.
                    Aviso = "";

                    ImgAviso = "";
                    ImgAvisoVisible = false;

                    Singleton.ChangeFooterText("");

                    // The flag is cleared before going back to the menu, so a later accept on this
                    // same instance only resets the screen.
                    if (_isNotification)
                    {
                        _isNotification = false;
                        OnPropertyChanged("ShowNotificationsPopUp");

                        Singleton.BackToMenu();
                    }
                }));
            }
        }

        /// <summary>
        /// Acts only when IdEmpleado is greater than zero; with zero or less the screen stays empty
        /// for manual NIP entry. It queries by employee and shift without parsing any NIP, and
        /// marks the notification state before the query, so even a failed query makes accept
        /// return to the menu.
        /// </summary>
        public async Task Inicializar(decimal IDNotification, int IdEmpleado, int IdTurno)
        {
            if (IdEmpleado > 0)
            {
                _isNotification = true;
                OnPropertyChanged("ShowNotificationsPopUp");

                try
                {
                    ShowActivityIndicator = true;

                    var webServices = new ConsultasWebService();
                    var response = await webServices.ConsultaNombramientoIDEmpleado(IdEmpleado,IdTurno);

                    if (response.Mensaje.Trim().Equals("Ok"))
                    {
                        var MyResult = response.Response as ResultadoNombramiento;

                        //Entrego el resultado de la consulta para ser mostrado
                        MostrarResultadoConsulta(MyResult);

                        // The read confirmation is sent only after a successful display and only
                        // for a notification id above zero; a failed query leaves the notification
                        // unconfirmed.
                        if (IDNotification > 0)
                            await Singleton.ConfirmLecturaNotificacion(IdEmpleado, IDNotification);

                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Ocurrio un error", response.Mensaje.Trim(), "Ok");
                        ShowActivityIndicator = false;
                    }

                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("Ocurrio un error", ex.Message, "Ok");
                    ShowActivityIndicator = false;
                }
            }
        }


        /// <summary>
        /// With a result on screen, back resets the screen through AceptarCommand and returns true
        /// to consume the press; in notification mode that reset also returns to the menu.
        /// Otherwise the base class decides.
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
