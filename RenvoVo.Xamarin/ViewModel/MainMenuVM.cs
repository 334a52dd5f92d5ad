/*
 * Drives the app's main menu screen. Inicializar runs LoadMenu, then the notification token
 * refresh, then the notification load, in that order, and can then open a screen picked by a
 * notification. LoadMenu reads the stored access key and employee data from
 * Application.Current.Properties and asks the web service for the menu. It turns each returned
 * screen code into a visibility flag, or shows the access view when the keys or screens are
 * missing. Each screen command builds a view with its view model as BindingContext and puts it in
 * CurrentView, which is shown instead of the menu. Back presses go first to the shown view's
 * model, and the menu returns when that model does not handle them.
 */
using RenvoVo.Models.Models;
using RenvoVo.Xamarin;
using RenvoVo.Xamarin.Services;
using RenvoVo.Xamarin.View;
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
    /// Holds the menu's bindable state. Every setter except CurrentView and ShowNotificationsPopUp
    /// raises PropertyChanged only when the value really changes, so assigning an equal value does
    /// not notify.
    /// </summary>
    public class MainMenuVM : ContentViewModel
    {
        /// <summary>
        /// View shown in place of the menu. Null means the menu itself is showing, which
        /// ViewPresent, LoadMenu's refresh-button rule and the back handling all rely on.
        /// </summary>
        global::Xamarin.Forms.View _currentView;

        /// <summary>
        /// Together with NotificacionVisible, this decides whether ShowPopUpNotificaciones raises
        /// the unread-notifications pop-up.
        /// </summary>
        bool _notificacionesSinLeer;

        string _notificacionesSinLeerString;

        string _nombre_Empleado;

        /// <summary>
        /// One flag per menu entry, set by LoadMenu from whether the service menu holds the
        /// matching screen code. The flags keep their earlier values when the service does not
        /// answer "Ok" or returns an empty menu.
        /// </summary>
        bool _perfilVisible;
        bool _nombramientosVisible;
        bool _turnosVisible;
        bool _prestamoVisible;
        bool _parametrosSistemaVisible;
        bool _cargaSueltaAduanaVisible;
        bool _contenedoresAduanaVisible;
        bool _configuracionReglasVisible;
        bool _notificacionVisible;
        bool _eventosVisible;
        /// <summary>
        /// True while LoadMenu runs. It is cleared on the normal path and on the exception path.
        /// </summary>
        bool _isLoadingMenu;
        /// <summary>
        /// Shown only when LoadMenu ends with no view open and no menu entry visible, or when it
        /// throws, so the user can retry through RefreshMenuCommand.
        /// </summary>
        bool _refreshMenuButtonVisible;

        /// <summary>
        /// Replaced by LoadAvisos only on an "Ok" answer. The setter compares list references, so
        /// changing the contents of the same list would not notify.
        /// </summary>
        List<AvisoModel> _sourceAvisos;
        bool _avisosVisible;

        /// <summary>
        /// Greeting built by concatenation: a stored name X gives "¡Bienvenido X!". LoadMenu,
        /// BackToMainMenu and the back handling each rebuild it the same way.
        /// </summary>
        string _footerText;
        string _currentViewTitle;

        /// <summary>
        /// Each command is created on first read and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        ICommand _refreshMenuCommand;
        ICommand _perfilCommand;
        ICommand _nombramientoCommand;
        ICommand _turnosCommand;
        ICommand _prestamoCommand;
        ICommand _parametrosSistemaCommand;
        ICommand _contenedoresAduanaCommand;
        ICommand _cargaSueltaAduanaCommand;
        ICommand _configuracionReglasCommand;
        ICommand _notificacionCommand;
        ICommand _eventosCommand;
        ICommand _parametrosHabilidadCommand;
        ICommand _parametrosRequiCommand;

        /// <summary>
        /// Raised by ShowPopUpNotificaciones and cleared by AbrirNotificacionesCommand.
        /// </summary>
        bool _showNotificationsPopUp;
        ICommand _abrirNotificacionesCommand;

        /// <summary>
        /// The setter has no equality check. Assigning the same view still notifies, and
        /// ViewPresent is notified too because it is derived from this value.
        /// </summary>
        public global::Xamarin.Forms.View CurrentView
        {
            get { return _currentView; }
            set
            {
                _currentView = value;
                OnPropertyChanged(nameof(ViewPresent));
                OnPropertyChanged(nameof(CurrentView));
            }
        }

        /// <summary>
        /// False when the menu is showing. OnBackButtonPressed uses this to decide who handles the
        /// back press.
        /// </summary>
        public bool ViewPresent
            => CurrentView is not null;

        public bool NotificacionesSinLeer
        {
            get { return _notificacionesSinLeer; }
            set
            {
                if (_notificacionesSinLeer != value)
                {
                    _notificacionesSinLeer = value;
                    OnPropertyChanged(nameof(NotificacionesSinLeer));
                }
            }
        }

        public string NotificacionesSinLeerString
        {
            get
            {
                return _notificacionesSinLeerString;
            }
            set
            {
                if (_notificacionesSinLeerString != value)
                {
                    _notificacionesSinLeerString = value;
                    OnPropertyChanged(nameof(NotificacionesSinLeerString));
                }
            }
        }

        public string Nombre_Empleado
        {
            get
            {
                return _nombre_Empleado;
            }
            set
            {
                if (_nombre_Empleado != value)
                {
                    _nombre_Empleado = value;
                    OnPropertyChanged(nameof(Nombre_Empleado));
                }
            }
        }

        public bool PerfilVisible
        {
            get => _perfilVisible;
            set
            {
                if (_perfilVisible != value)
                {
                    _perfilVisible = value;
                    OnPropertyChanged(nameof(PerfilVisible));
                }
            }
        }

        public bool NombramientosVisible
        {
            get => _nombramientosVisible;
            set
            {
                if (_nombramientosVisible != value)
                {
                    _nombramientosVisible = value;
                    OnPropertyChanged(nameof(NombramientosVisible));
                }
            }
        }

        public bool TurnosVisible
        {
            get => _turnosVisible;
            set
            {
                if (_turnosVisible != value)
                {
                    _turnosVisible = value;
                    OnPropertyChanged(nameof(TurnosVisible));
                }
            }
        }

        public bool PrestamoVisible
        {
            get => _prestamoVisible;
            set
            {
                if (_prestamoVisible != value)
                {
                    _prestamoVisible = value;
                    OnPropertyChanged(nameof(PrestamoVisible));
                }
            }
        }

        public bool ParametrosSistemaVisible
        {
            get => _parametrosSistemaVisible;
            set
            {
                if (_parametrosSistemaVisible != value)
                {
                    _parametrosSistemaVisible = value;
                    OnPropertyChanged(nameof(ParametrosSistemaVisible));
                }
            }
        }

        public bool CargaSueltaAduanaVisible
        {
            get => _cargaSueltaAduanaVisible;
            set
            {
                if (_cargaSueltaAduanaVisible != value)
                {
                    _cargaSueltaAduanaVisible = value;
                    OnPropertyChanged(nameof(CargaSueltaAduanaVisible));
                }
            }
        }

        public bool ContenedoresAduanaVisible
        {
            get => _contenedoresAduanaVisible;
            set
            {
                if (_contenedoresAduanaVisible != value)
                {
                    _contenedoresAduanaVisible = value;
                    OnPropertyChanged(nameof(ContenedoresAduanaVisible));
                }
            }
        }

        public bool ConfiguracionReglasVisible
        {
            get => _configuracionReglasVisible;
            set
            {
                if (_configuracionReglasVisible != value)
                {
                    _configuracionReglasVisible = value;
                    OnPropertyChanged(nameof(ConfiguracionReglasVisible));
                }
            }
        }

        public bool NotificacionVisible
        {
            get => _notificacionVisible;
            set
            {
                if (_notificacionVisible != value)
                {
                    _notificacionVisible = value;
                    OnPropertyChanged(nameof(NotificacionVisible));
                }
            }
        }

        public bool EventosVisible
        {
            get => _eventosVisible;
            set
            {
                if (_eventosVisible != value)
                {
                    _eventosVisible = value;
                    OnPropertyChanged(nameof(EventosVisible));
                }
            }
        }

        public bool IsLoadingMenu
        {
            get => _isLoadingMenu;
            set
            {
                if (_isLoadingMenu != value)
                {
                    _isLoadingMenu = value;
                    OnPropertyChanged(nameof(IsLoadingMenu));
                }
            }
        }

        public bool RefreshMenuButtonVisible
        {
            get => _refreshMenuButtonVisible;
            set
            {
                if (_refreshMenuButtonVisible != value)
                {
                    _refreshMenuButtonVisible = value;
                    OnPropertyChanged(nameof(RefreshMenuButtonVisible));
                }
            }
        }

        public List<AvisoModel> SourceAvisos
        {
            get => _sourceAvisos;
            set
            {
                if (_sourceAvisos != value)
                {
                    _sourceAvisos = value;
                    OnPropertyChanged(nameof(SourceAvisos));
                }
            }
        }

        public bool AvisosVisible
        {
            get => _avisosVisible;
            set
            {
                if (_avisosVisible != value)
                {
                    _avisosVisible = value;
                    OnPropertyChanged(nameof(AvisosVisible));
                }
            }
        }

        public string FooterText
        {
            get => _footerText; set
            {
                if (_footerText != value)
                {
                    _footerText = value;
                    OnPropertyChanged(nameof(FooterText));
                }
            }
        }

        /// <summary>
        /// Also notifies CurrentViewTitleVisible, because that value is computed from this one.
        /// </summary>
        public string CurrentViewTitle
        {
            get => _currentViewTitle;
            set
            {
                if (_currentViewTitle != value)
                {
                    _currentViewTitle = value;
                    OnPropertyChanged(nameof(CurrentViewTitle));
                    OnPropertyChanged(nameof(CurrentViewTitleVisible));
                }
            }
        }

        /// <summary>
        /// Null or "" hides the title. BackToMainMenu and the back handling reset it to "".
        /// </summary>
        public bool CurrentViewTitleVisible =>
             string.IsNullOrEmpty(CurrentViewTitle) == false;

        /// <summary>
        /// Reruns only LoadMenu. It does not refresh the token or the notifications.
        /// </summary>
        public ICommand RefreshMenuCommand => _refreshMenuCommand ?? (_refreshMenuCommand = new Command(async () => await LoadMenu()));

        /// <summary>
        /// The view is set into CurrentView before Inicializar is called, so the screen appears
        /// while its model loads.
        /// </summary>
        public ICommand PerfilCommand => _perfilCommand ?? (_perfilCommand = new Command(() =>
        {
            var view = new PerfilView();
            var viewModel = new PerfilViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;

            viewModel.Inicializar();
        }));

        /// <summary>
        /// This command and TurnosCommand do not call Inicializar. Their view models are shown just
        /// as constructed.
        /// </summary>
        public ICommand NombramientoCommand => _nombramientoCommand ?? (_nombramientoCommand = new Command(() =>
        {
            var view = new ConsultaNombramientoView();
            var viewModel = new ConsultaNombramientoViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
        }));

        public ICommand TurnosCommand => _turnosCommand ?? (_turnosCommand = new Command(() =>
        {
            var view = new ConsultaTurnosView();
            var viewModel = new ConsultaTurnosViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
        }));

        public ICommand PrestamoCommand => _prestamoCommand ?? (_prestamoCommand = new Command(() =>
        {
            var view = new PrestamosView();
            var viewModel = new PrestamosViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
            viewModel.Inicializar();
        }));

        public ICommand ParametrosSistemaCommand => _parametrosSistemaCommand ?? (_parametrosSistemaCommand = new Command(() =>
        {
            var view = new ParametrosSistemaView();
            var viewModel = new ParametrosSistemaViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
            viewModel.Inicializar();
        }));

        public ICommand ContenedoresAduanaCommand => _contenedoresAduanaCommand ?? (_contenedoresAduanaCommand = new Command(() =>
        {
            var view = new AduanaContenedorView();
            var viewModel = new AduanaContenedorViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
            viewModel.Inicializar();
        }));

        public ICommand CargaSueltaAduanaCommand => _cargaSueltaAduanaCommand ?? (_cargaSueltaAduanaCommand = new Command(() =>
        {
            var view = new AduanaCargaSueltaView();
            var viewModel = new AduanaCargaSueltaViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
            viewModel.Inicializar();
        }));

        public ICommand ConfiguracionReglasCommand => _configuracionReglasCommand ?? (_configuracionReglasCommand = new Command(() =>
        {
            var view = new ConfigReglasView();
            var viewModel = new ConfigReglasViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
            viewModel.Inicializar();
        }));

        /// <summary>
        /// Differs from AbrirNotificacionesCommand only in passing false as the second argument and
        /// in leaving the pop-up flag unchanged.
        /// </summary>
        public ICommand NotificacionCommand => _notificacionCommand ?? (_notificacionCommand = new Command(() =>
        {
            var view = new NotificacionesView();
            var viewModel = new NotificacionesViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
            viewModel.Inicializar(0, false, false);
        }));

        public ICommand EventosCommand => _eventosCommand ?? (_eventosCommand = new Command(() =>
        {
            var view = new EventosView();
            var viewModel = new EventosViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
            viewModel.Inicializar();
        }));

        /// <summary>
        /// The skills and requisitions parameters are pages of their own, pushed over the menu.
        /// </summary>
        public ICommand ParametrosHabilidadCommand => _parametrosHabilidadCommand ?? (_parametrosHabilidadCommand = new Command(async () =>
        {
            var viewModel = new ParametrosHabilidadViewModel();
            await Application.Current.MainPage.Navigation.PushAsync(new ParametrosHabilidadView { BindingContext = viewModel });
            viewModel.Inicializar();
        }));

        public ICommand ParametrosRequiCommand => _parametrosRequiCommand ?? (_parametrosRequiCommand = new Command(async () =>
        {
            var viewModel = new ParametrosRequiViewModel();
            await Application.Current.MainPage.Navigation.PushAsync(new ParametrosRequiView { BindingContext = viewModel });
            viewModel.Inicializar();
        }));

        /// <summary>
        /// Resets the view, checks the stored keys, and fetches the menu with the access key. It
        /// then either sets the visibility flags and loads the notices, or shows the access view.
        /// Any exception leaves the refresh button visible.
        /// </summary>
        private async Task LoadMenu()
        {
            try
            {
                IsLoadingMenu = true;
                RefreshMenuButtonVisible = false;

                // Clears any open screen so that the refresh rule below only sees a view that this
                // run set, which is the access view.
                CurrentView = null;

                // obtendremos los datos de los properties y enviaremos la petición por la API
                if (Application.Current.Properties.ContainsKey("AccessKey") && Application.Current.Properties.ContainsKey("NameAccessKey") && Application.Current.Properties.ContainsKey("NIP") && Application.Current.Properties.ContainsKey("NumEmpleado"))
                {
                    // All four keys must exist, but only AccessKey is sent. NumEmpleado is read
                    // below for the greeting, and NIP is read later by
                    // RegistrarTokenNotificaciones.
                    var accessKey = Application.Current.Properties["AccessKey"].ToString();
                    var consultaWebService = new ConsultasWebService();
                    var result = await consultaWebService.GetMenu(accessKey);
                    // The comparison is exact and untrimmed. Any other message skips the whole
                    // branch, so the flags and the view stay as they were.
                    if (result.Mensaje == "Ok")
                    {
                        // If Response is not a List<MenuModel>, "as" yields null and the
                        // ObservableCollection constructor throws. The catch below then shows the
                        // refresh button.
                        var menu = new ObservableCollection<MenuModel>(result.Response as List<MenuModel>);
                        if (menu.Any())
                        {
                            //Validamos si el empleado está registrado 
                            if (Convert.ToInt32(Application.Current.Properties["NumEmpleado"].ToString().Trim()) > 0 && Application.Current.Properties.ContainsKey("NombreEmpleado"))
                            {
                                // Set only when NumEmpleado parses above 0 and NombreEmpleado
                                // exists. A non-numeric NumEmpleado makes Convert.ToInt32 throw,
                                // and the catch handles it.
                                Nombre_Empleado = Application.Current.Properties["NombreEmpleado"].ToString().Trim();

                                FooterText = "¡Bienvenido " + Nombre_Empleado + "!";
                            }

                            // si el objeto tiene los datos del menú, deberemos actualizar las vistas que están disponibles para el usuario
                            NombramientosVisible = menu.Any(a => a.PANTALLA.Trim() == "#Form");
                            // Each flag compares the trimmed PANTALLA code exactly and
                            // case-sensitively: " #Turnos " matches, while "#turnos" does not.
                            // Codes not listed here are ignored, and the Nombramientos entry
                            // matches "#Form".
                            TurnosVisible = menu.Any(a => a.PANTALLA.Trim() == "#Turnos");
                            PrestamoVisible = menu.Any(a => a.PANTALLA.Trim() == "#Prestamos");
                            ParametrosSistemaVisible = menu.Any(a => a.PANTALLA.Trim() == "#ParametrosSistema");
                            ContenedoresAduanaVisible = menu.Any(a => a.PANTALLA.Trim() == "#AduanaContenedor");
                            CargaSueltaAduanaVisible = menu.Any(a => a.PANTALLA.Trim() == "#AduanaCargaSuelta");
                            ConfiguracionReglasVisible = menu.Any(a => a.PANTALLA.Trim() == "#ConfigReglas");
                            NotificacionVisible = menu.Any(a => a.PANTALLA.Trim() == "#Notificaciones");
                            PerfilVisible = menu.Any(a => a.PANTALLA.Trim() == "#Perfil");
                            EventosVisible = menu.Any(a => a.PANTALLA.Trim() == "#Eventos");

                            // Notices load only after a non-empty menu. AvisosVisible becomes true
                            // even if LoadAvisos failed, because LoadAvisos catches its own errors
                            // and only alerts.
                            await LoadAvisos();
                            AvisosVisible = true;
                        }
                        else
                        {
                            // The service answered "Ok" with an empty list, so the access view
                            // replaces the menu.
                            var view = new AccesarView();
                            var viewModel = new AccesarViewModel();
                            view.BindingContext = viewModel;

                            // la respuesta fue correcta pero no hay vistas disponibles, lanzaremos pantalla de error
                            CurrentView = view;
                        }
                    }
                }
                else
                {
                    // si no existe el token de acceso para la API lanzaremos la vista de acceso
                    var view = new AccesarView();
                    var viewModel = new AccesarViewModel();
                    view.BindingContext = viewModel;                   

                    CurrentView = view;
                }

                // For example, a menu holding only "#Perfil" sets PerfilVisible and hides the
                // button. A non-"Ok" answer on a first load leaves every flag false and
                // CurrentView null, so the button shows.
                RefreshMenuButtonVisible = CurrentView is null
                    && !PerfilVisible && !NombramientosVisible && !TurnosVisible && !PrestamoVisible
                    && !NotificacionVisible && !ParametrosSistemaVisible && !ConfiguracionReglasVisible
                    && !CargaSueltaAduanaVisible && !ContenedoresAduanaVisible && !EventosVisible;

                IsLoadingMenu = false;
            }
            catch (Exception)
            {
                // An exception skips the normal button rule, so the button is forced on to allow a
                // retry.
                RefreshMenuButtonVisible = true;

                IsLoadingMenu = false;
            }
            IsLoadingMenu = false;
        }

        /// <summary>
        /// Sends the employee number and NIP to the token refresh service. A NumEmpleado that
        /// parses to 0 or less does nothing, and a non-numeric one raises an alert. A missing
        /// NumEmpleado key skips the whole method.
        /// </summary>
        async Task RegistrarTokenNotificaciones()
        {
            if (Application.Current.Properties.ContainsKey("NumEmpleado"))
            {
                var numeroEmpleado = Application.Current.Properties["NumEmpleado"].ToString();
                var nip = Application.Current.Properties["NIP"].ToString();

                if (int.TryParse(numeroEmpleado, out int idEmpleado))
                {
                    if (idEmpleado > 0)
                    {
                        ConsultasWebService consultas = new ConsultasWebService();

                        // Precondition: the NIP key is read without a check. LoadMenu's key check
                        // only guards the case where LoadMenu ran first.
                        var response = await consultas.PostNotificacionesTokenRefresh(idEmpleado, nip);

                        if (response.Mensaje.Trim().Equals("Ok"))
                        {
                            // Inside an "Ok" answer, an empty Response text means success and
                            // refreshes the name. Any text is shown as the error.
                            var mensaje = response.Response.ToString();
                            if (string.IsNullOrEmpty(mensaje))
                            {
                                if (Application.Current.Properties.ContainsKey("NombreEmpleado"))
                                {
                                    Nombre_Empleado = Application.Current.Properties["NombreEmpleado"].ToString().Trim();
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error al actualizar el Token", mensaje, "Ok");
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Ocurrio un error", response.Mensaje.Trim(), "Ok");
                        }
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "El numero de empleado no es valido", "Ok");
                }
            }
        }

        /// <summary>
        /// The pop-up decision runs only after Singleton.LoadNotificaciones completes, so it sees
        /// the flags as they stand after that load.
        /// </summary>
        async Task LoadNotificaciones()
        {
            await Singleton.LoadNotificaciones();

            ShowPopUpNotificaciones();
        }

        /// <summary>
        /// Only ever raises the pop-up. It never lowers it; AbrirNotificacionesCommand does that.
        /// </summary>
        void ShowPopUpNotificaciones()
        {
            if (NotificacionVisible && NotificacionesSinLeer)
            {
                ShowNotificationsPopUp = true;
            }
        }

        /// <summary>
        /// Catches its own exceptions and alerts the user, so LoadMenu continues and still sets
        /// AvisosVisible.
        /// </summary>
        async Task LoadAvisos()
        {
            try
            {
                var consultas = new ConsultasWebService();
                var response = await consultas.GetAvisos();
                if (response.Mensaje.Trim().Equals("Ok"))
                {
                    SourceAvisos = response.Response as List<AvisoModel>;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Ocurrio un error", response.Mensaje.Trim(), "Ok");
                }
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error[1]", e.Message, "Ok");
            }
        }

        public MainMenuVM()
        {
        }

        /// <summary>
        /// Notifies on every assignment, even an equal value.
        /// </summary>
        public virtual bool ShowNotificationsPopUp
        {
            get => _showNotificationsPopUp;
            set
            {
                _showNotificationsPopUp = value;
                OnPropertyChanged(nameof(ShowNotificationsPopUp));
            }
        }

        /// <summary>
        /// Opens the notifications with true as the second argument, then hides the pop-up. The
        /// order leaves the new view in place before the pop-up disappears.
        /// </summary>
        public ICommand AbrirNotificacionesCommand => _abrirNotificacionesCommand ?? (_abrirNotificacionesCommand = new Command(() =>
        {
            var view = new NotificacionesView();
            var viewModel = new NotificacionesViewModel();
            view.BindingContext = viewModel;

            CurrentView = view;
            viewModel.Inicializar(0, true, false);

            ShowNotificationsPopUp = false;
        }));

        /// <summary>
        /// Runs menu, token and notifications in sequence, so the flags and the pop-up are settled
        /// before any notification screen opens. For example, "Notificacion" with "AVISO_NOM",
        /// idEmpleado 5 and idTurno 3 opens the nombramiento detail for id. The same input with
        /// idTurno null opens the notification list instead.
        /// </summary>
        public async Task Inicializar(string param, decimal id, string tipoNotificacion = "", int? idEmpleado = null, int? idTurno = null)
        {
            try
            {
                await LoadMenu();
                await RegistrarTokenNotificaciones();
                await LoadNotificaciones();

                // A null param is treated as "", so it never matches and the menu stays.
                if ((param ?? "") == "Notificacion")
                {
                    // Si es aviso de nombramiento abrirá el detalle del nombramiento
                    if (!string.IsNullOrEmpty(tipoNotificacion) && tipoNotificacion == "AVISO_NOM" && idEmpleado != null && idEmpleado > 0 && idTurno != null && idTurno > 0)
                    {
                        var view = new ConsultaNombramientoView();
                        var viewModel = new ConsultaNombramientoViewModel();
                        view.BindingContext = viewModel;

                        CurrentView = view;

                        // The casts are safe because the condition above proved both values
                        // non-null and positive.
                        viewModel.Inicializar(id, (int)idEmpleado, (int)idTurno);
                    }
                    // Cualquier otra notificación abrirá las notificaciones
                    else
                    {
                        var view = new NotificacionesView();
                        var viewModel = new NotificacionesViewModel();
                        view.BindingContext = viewModel;

                        CurrentView = view;
                        // Passes the current pop-up flag, which LoadNotificaciones may have just
                        // raised.
                        viewModel.Inicializar(id, false, ShowNotificationsPopUp);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from LoadMenu are caught there, so this catch sees exceptions from the
                // token refresh, the notification load or the screen setup.
                await Application.Current.MainPage.DisplayAlert("ERROR", e.Message, "Ok");
            }
        }

        /// <summary>
        /// Performs the same reset as the unhandled back press: it returns to the menu, rebuilds
        /// the greeting and hides the title.
        /// </summary>
        public void BackToMainMenu()
        {
            CurrentView = null;

            FooterText = "¡Bienvenido " + Nombre_Empleado + "!";

            CurrentViewTitle = "";
        }

        /// <summary>
        /// Returns true whenever a view is shown, so the back press is consumed here. The cast
        /// requires the shown view's BindingContext to be a ContentViewModel, otherwise it throws.
        /// With the menu showing, the base class decides.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            if (ViewPresent)
            {
                // The view's own model gets the first chance, for example to go back inside its
                // own screen. Only when it returns false does the menu reappear.
                if (!((ContentViewModel)CurrentView.BindingContext).OnBackButtonPressed())
                {
                    CurrentView = null;
                    FooterText = "¡Bienvenido " + Nombre_Empleado + "!";
                    CurrentViewTitle = "";
                }
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }

    }
}
