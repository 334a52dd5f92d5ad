/*
 * Runs a single loan-request flow from one screen. RegistrarCommand parses the NIP, asks for
 * confirmation, calls the web service and fills Nombre, RespuestaConsulta and IdPrestamo, then
 * sets Consultado to switch to the result view. The IdPrestamo from the last successful
 * registration is what DescargarFormatoCommand and EnviarEmailCommand send back to the service, so
 * those two only make sense after a registration. ShowActivityIndicator is the shared busy flag
 * every async command raises and lowers, and AceptarCommand and OnBackButtonPressed undo the flow
 * in layers: e-mail panel first, then the result, then normal navigation.
 */
using System;
using System.Windows.Input;
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Interfaces;
using RenvoVo.Xamarin.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    /// <summary>
    /// All commands are created lazily and cached, so the casts to Command in the setters always
    /// refer to the same instances the view is bound to.
    /// </summary>
    public class PrestamosViewModel : ContentViewModel
    {
        #region Private Fields
        private ICommand _registrarCommand;
        private ICommand _aceptarCommand;
        private ICommand _enviarEmailCommand;
        private ICommand _enviarFormatoCommand;
        private ICommand _descargarFormatoCommand;
        private bool _envioCorreoVisible;
        private bool _formatoVisible;
        private bool _showActivityIndicator;
        /// <summary>
        /// True once a registration returned "Ok"; it drives the result view and tells the back
        /// button to reset instead of navigating.
        /// </summary>
        private bool _consultado;
        private string _correo;
        private string _nip;
        private string _nombre;
        private string _respuestaConsulta;
        private string _validacionFechaText;
        private bool _validacionFechaVisible;
        #endregion

        #region Public Properties
        /// <summary>
        /// _consultado already starts as false, so assigning it here raises no PropertyChanged.
        /// </summary>
        public PrestamosViewModel()
        {
            Consultado = false;

            // Passes an empty string as the footer text whenever this screen's model is built.
            Singleton.ChangeFooterText("");
        }

        public string Nip
        {
            get { return _nip; }
            set
            {
                // RegistrarCommand's CanExecute depends on Nip being non-empty, so every real
                // change re-queries it; the getter also creates the command if the view has not
                // asked for it yet.
                if (_nip != value)
                {
                    _nip = value;

                    OnPropertyChanged("Nip");

                    ((Command)RegistrarCommand).ChangeCanExecute();
                }
            }
        }

        public string Correo
        {
            get { return _correo; }
            set
            {
                // EnviarEmailCommand can only run with a non-empty address, so its CanExecute is
                // re-queried before the change is announced.
                if (_correo != value)
                {
                    _correo = value;

                    ((Command)EnviarEmailCommand).ChangeCanExecute();

                    OnPropertyChanged("Correo");
                }
            }
        }

        public string ValidacionFechaText
        {
            get { return _validacionFechaText; }

            set
            {
                if (_validacionFechaText != value)
                {
                    _validacionFechaText = value;

                    OnPropertyChanged("ValidacionFechaText");
                }
            }
        }

        public bool ValidacionFechaVisible
        {
            get { return _validacionFechaVisible; }
            set
            {
                if (_validacionFechaVisible != value)
                {
                    _validacionFechaVisible = value;
                    OnPropertyChanged("ValidacionFechaVisible");
                    // RegistrarPrestamoVisible has no field of its own and is computed from this
                    // one, so its change must be announced here too.
                    OnPropertyChanged("RegistrarPrestamoVisible");
                }
            }
        }

        /// <summary>
        /// Read-only inverse of ValidacionFechaVisible: the register control shows exactly when the
        /// date-validation message is hidden.
        /// </summary>
        public bool RegistrarPrestamoVisible
        {
            get { return !_validacionFechaVisible; }
        }

        /// <summary>
        /// The NIP entry is locked while a request runs; the notification comes from the
        /// ShowActivityIndicator setter.
        /// </summary>
        public bool IsNipEnabled
        {
            get { return !ShowActivityIndicator; }
        }

        public bool ShowActivityIndicator
        {
            get { return _showActivityIndicator; }
            set
            {
                // Raising the busy flag also re-queries RegistrarCommand and EnviarEmailCommand,
                // whose CanExecute returns false while busy, so a second registration or mail
                // cannot start mid-request.
                if (_showActivityIndicator != value)
                {
                    _showActivityIndicator = value;
                    ((Command)RegistrarCommand).ChangeCanExecute();
                    ((Command)EnviarEmailCommand).ChangeCanExecute();
                    OnPropertyChanged("ShowActivityIndicator");
                    OnPropertyChanged("IsNipEnabled");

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

        public string RespuestaConsulta
        {
            get { return _respuestaConsulta; }
            set
            {
                if (_respuestaConsulta != value)
                {
                    _respuestaConsulta = value;
                    OnPropertyChanged("RespuestaConsulta");
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; set by a successful registration, read
        /// by download and e-mail, and left untouched by AceptarCommand.
        /// </summary>
        public decimal IdPrestamo { get; set; }

        public bool FormatoVisible
        {
            get { return _formatoVisible; }
            set
            {
                if (_formatoVisible != value)
                {
                    _formatoVisible = value;

                    OnPropertyChanged("FormatoVisible");
                }
            }
        }

        public bool EnvioCorreoVisible
        {
            get { return _envioCorreoVisible; }
            set
            {
                if (_envioCorreoVisible != value)
                {
                    _envioCorreoVisible = value;

                    OnPropertyChanged("EnvioCorreoVisible");
                }
            }
        }

        public ICommand RegistrarCommand
        {
            get
            {
                // CanExecute (at the end of this expression) is false when Nip is null or empty or
                // a request is running.
                return _registrarCommand ?? (_registrarCommand = new Command(async () => {
                    
                    try
                    {
                        ShowActivityIndicator = true;

                        // int.TryParse with default styles accepts surrounding whitespace and a
                        // sign: "01234" gives 1234, " 42" gives 42, while "12a" or "3000000000"
                        // (beyond int range) fail and show the warning below.
                        if (int.TryParse(Nip, out int emp))
                        {
                            // If the user answers "No", nothing is changed and only the busy flag
                            // is cleared after this block.
                            var result = await Application.Current.MainPage.DisplayAlert(
                                    $"Registrar Solicitud",
                                    $"¿Deseas registrar una SOLICITUD DE PRESTAMO?",
                                    "Si",
                                    "No");

                            if (result)
                            {
                                ConsultasWebService cs = new ConsultasWebService();
                                var responseWs = await cs.RegistrarPrestamo(emp);

                                // Success is signalled by Mensaje equal to "Ok" after trimming;
                                // the comparison is case-sensitive, so "OK" takes the error branch
                                // and shows the message text.
                                if (responseWs.Mensaje.Trim().Equals("Ok"))
                                {
                                    // The response object is expected to be a
                                    // ResultadoRegistroPrestamo; its fields fill the result view.
                                    var resultado = responseWs.Response as ResultadoRegistroPrestamo;

                                    // The null-conditional trims leave a missing name or result as
                                    // null rather than throwing.
                                    Nombre = resultado.NombreEmpleado?.Trim();
                                    RespuestaConsulta = resultado.Resultado?.Trim();

                                    IdPrestamo = resultado.IdPrestamo;

                                    // Only accepted requests offer the form download; a rejected
                                    // one still shows its result text because Consultado is set
                                    // either way.
                                    if(resultado.Aceptado)
                                        FormatoVisible = true;
                                    else
                                        FormatoVisible = false;

                                    Consultado = true;
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(
                                           "Ocurrio un error",
                                           responseWs.Mensaje.Trim(),
                                           "Ok");
                                }
                            }

                            // Reached after both the confirmed and the declined path, so the busy
                            // flag is always cleared when the NIP parsed.
                            ShowActivityIndicator = false;
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(
                                    $"Advertencia",
                                    $"El NIP ingresado no es valido",
                                    "Ok");

                            ShowActivityIndicator = false;
                            return;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception from the dialogs, the service call or the result handling
                        // is shown by its message, and the busy flag is cleared so the screen
                        // stays usable.
                        await Application.Current.MainPage.DisplayAlert(
                                           $"Ocurrio un error",
                                           ex.Message,
                                           "Ok");

                        ShowActivityIndicator = false;
                        return;
                    }

                }, () => { return (string.IsNullOrEmpty(Nip) || ShowActivityIndicator) ? false : true; }));
            }
        }

        public ICommand EnviarFormatoCommand
        {
            get
            {
                return _enviarFormatoCommand ?? (_enviarFormatoCommand = new Command(() => {

                    // Only reveals the e-mail panel; the actual send is EnviarEmailCommand, and
                    // the back button hides the panel again.
                    EnvioCorreoVisible = true;

                    return;
                }));
            }
        }

        public ICommand DescargarFormatoCommand
        {
            get
            {
                return _descargarFormatoCommand ?? (_descargarFormatoCommand = new Command(async () => {

                    try
                    {
                        ShowActivityIndicator = true;
                        // Storage permission is requested before contacting the service; if it is
                        // denied, no request is made.
                        var permissionStorage = await DependencyService.Get<IPermissions>().RequestPermissionStorage();


                        if (permissionStorage)
                        {
                            ConsultasWebService cs = new ConsultasWebService();
                            // Uses the IdPrestamo kept from the last successful registration.
                            var responseWs = await cs.GetPDFPrestamo(IdPrestamo);

                            if (responseWs.Mensaje.Trim().Equals("Ok"))
                            {
                                // The service returns the PDF as Base64 text; text that is not
                                // valid Base64 throws FormatException and ends in the catch below.
                                var bytes = Convert.FromBase64String(responseWs.Response.ToString());
                                // The file name is fixed, so each download replaces the previous
                                // form at the same path.
                                string filePath = System.IO.Path.Combine(DependencyService.Get<IDevice>().GetDownloadPath(), "solicitud_prestamo.pdf");

                                System.IO.File.WriteAllBytes(filePath, bytes);

                                // Hands the written file to the platform's default viewer through
                                // Xamarin.Essentials.
                                await Launcher.OpenAsync(new OpenFileRequest()
                                {
                                    File = new ReadOnlyFile(filePath)
                                });
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(
                                       "Ocurrio un error",
                                       responseWs.Mensaje.Trim(),
                                       "Ok");
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(
                                "Problema al descargar el documento",
                                "Permisos insuficientes.",
                                "Ok");
                        }

                        // Cleared after the success, service-error and permission-denied branches
                        // alike.
                        ShowActivityIndicator = false;
                    }
                    catch (System.Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert(
                                           $"Ocurrio un error",
                                           ex.Message,
                                           "Ok");

                        ShowActivityIndicator = false;
                        return;
                    }


                }));
            }
        }

        public ICommand EnviarEmailCommand
        {
            get
            {
                return _enviarEmailCommand ?? (_enviarEmailCommand = new Command(async () => {

                    try
                    {
                        ShowActivityIndicator = true;
                        

                        ConsultasWebService cs = new ConsultasWebService();
                        // CanExecute only guarantees a non-empty Correo; a whitespace-only address
                        // like "  " passes it and is sent as an empty string after Trim.
                        var responseWs = await cs.SendEmailDocPrestamo(IdPrestamo, Correo.Trim());

                        if (responseWs.Mensaje.Trim().Equals("Ok"))
                        {
                            // On "Ok", an empty or null Response string means the mail was sent;
                            // any other text is a problem reported by the service and shown to the
                            // user.
                            string r = responseWs.Response as string;

                            if (string.IsNullOrWhiteSpace(r))
                            {
                                await Application.Current.MainPage.DisplayAlert(
                                    "Enviar Documento",
                                    "Listo.",
                                    "Ok");

                                // The e-mail panel is closed after every outcome, including
                                // failures and exceptions, so the user must reopen it to retry.
                                EnvioCorreoVisible = false;
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(
                                       "Problema al enviar Documento",
                                       r.Trim(),
                                       "Ok");

                                EnvioCorreoVisible = false;
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(
                                   "Ocurrio un error",
                                   responseWs.Mensaje.Trim(),
                                   "Ok");

                            EnvioCorreoVisible = false;
                        }

                        ShowActivityIndicator = false;

                    }
                    catch (System.Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert(
                                           $"Ocurrio un error",
                                           ex.Message,
                                           "Ok");

                        EnvioCorreoVisible = false;
                        ShowActivityIndicator = false;
                        return;
                    }

                }, () => { return (string.IsNullOrEmpty(Correo) || ShowActivityIndicator) ? false : true; }));
            }
        }

        public ICommand AceptarCommand
        {
            get
            {
                // Clears the inputs and result, which also disables RegistrarCommand and
                // EnviarEmailCommand through the Nip and Correo setters; IdPrestamo is not cleared
                // and is overwritten by the next registration.
                return _aceptarCommand ?? (_aceptarCommand = new Command(() => {

                    Nip = "";
                    Nombre = "";
                    RespuestaConsulta = "";

                    Correo = "";

                    EnvioCorreoVisible = false;
                    FormatoVisible = false;
                    // Setting Consultado last returns the view to NIP entry after the other fields
                    // are already empty.
                    Consultado = false;

                    return;
                }));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Hiding the date-validation message makes RegistrarPrestamoVisible true, because that
        /// property is its inverse.
        /// </summary>
        public void Inicializar()
        {
            ValidacionFechaVisible = false;

           
        }

        #endregion

        /// <summary>
        /// Returns true when the press was handled here; the open e-mail panel is closed first,
        /// then a shown result is reset, and only otherwise does the base class decide.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            if (EnvioCorreoVisible)
            {
                EnvioCorreoVisible = false;
            }
            else if (Consultado)
            {
                // Reuses the same reset as the accept button so both paths leave identical state.
                AceptarCommand.Execute(null);
            }
            else
            {
                return base.OnBackButtonPressed();
            }

            return true;
        }
    }
}
