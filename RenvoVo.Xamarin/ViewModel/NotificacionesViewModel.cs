/*
 * Runs the notifications screen. It loads the notification list held in Singleton, opens one
 * message either as a plain popup or, for "AVISO_DISP" messages, as a dates popup filled from the
 * web service, and confirms each unseen message as read so the unread badge can be recomputed.
 * ShowNotificacion sets one of the two popup flags, and together they decide
 * IsGridNotificacionesVisible and whether LoadItemsCommand can run. When Inicializar is called
 * with leerTodas, each close path (button or back key) opens the next unseen message, walking the
 * user through the unread ones until none remain. Inicializar must be called after construction to
 * load the data.
 */
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Content;
using RenvoVo.Xamarin.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class NotificacionesViewModel:ContentViewModel
    {
        #region Variables
        private ICommand _loadItemsCommand;
        private ICommand _openNotificationCommand;
        private ICommand _tapNotificationCommand;
        private ICommand _closeNotificationCommand;
        private ICommand _closeNotifyFechasCommand;
        private MensajeNotificacion _notificacionSelected;
        private bool _showNotification;
        private bool _isbusy;
        /// <summary>
        /// Set only by Inicializar; while true, every close handler chains to the first unseen
        /// message, and it drops back to false once none are left.
        /// </summary>
        private bool _leerTodas;
        private bool _showFechasNotify;
        private ObservableCollection<FechaChofer> _listaFechasChofer;
        /// <summary>
        /// Drives both the button caption and whether closing the dates popup posts the dates back
        /// to the server.
        /// </summary>
        private bool _editarFechas;
        private string _fechasText;
        #endregion

        #region Methods
        /// <summary>
        /// Only messages with Id_Mensaje above zero can reach the dates branch; others, including
        /// id 0, go straight to the plain popup. The read confirmation runs after the popup flag is
        /// set, so the popup is already visible while that server call is pending.
        /// </summary>
        private async Task ShowNotificacion(MensajeNotificacion param)
        {
            if (param.Id_Mensaje > 0)
            {
                NotificacionSelected = param;
                if(param.Clave_TipoNotificacion == "AVISO_DISP")
                {
                    ConsultasWebService service = new ConsultasWebService();
                    // Asks the service for the dates tied to this employee and message.
                    ResponseClient response = await service.ConsultaFechas(param.Num_Empleado, param.Id_Mensaje);
                    // When Mensaje is not "Ok" the dates popup still opens below, showing whatever
                    // ListaFechasChofer and ResultChofer were left from before (an empty list on
                    // first use).
                    if (response.Mensaje.Trim().Equals("Ok"))
                    {
                        // Default caption; the EditarFechas setter rewrites it only when that flag
                        // actually changes value.
                        FechasText = "Aceptar";
                        // A new collection instance is bound, so the setter raises the change and
                        // the view drops rows from any earlier message.
                        ListaFechasChofer = new ObservableCollection<FechaChofer>();
                        ResultChofer = response.Response as ResultadoFechasChofer;
                        EditarFechas = ResultChofer.Editar;
                        foreach(var f in ResultChofer.Fechas)
                        {
                            // The popup binds to these FechaChofer copies built from Fecha, Dia
                            // and Noche, and CloseNotifyFechasCommand sends the copies back.
                            ListaFechasChofer.Add(new FechaChofer(f.Fecha, f.Dia, f.Noche));
                        }
                    }
                    ShowFechasNotify = true;
                }
                else
                {
                    ShowNotification = true;
                }
            }
            else
            {
                ShowNotification = true;
            }
            // Only unseen messages are confirmed. Visto takes whatever ConfirmLecturaNotificacion
            // returns, so a false result leaves the message counted as unread.
            if (!param.Visto)
            {
                param.Visto = await Singleton.ConfirmLecturaNotificacion(param.Num_Empleado, param.Id_Mensaje);
                if (param.IsNew)
                {
                    param.IsNew = false;
                }
                // Recounts over the whole shared list: with 3 unseen left the badge reads "3 SIN
                // LEER", and with none it is cleared with an empty text.
                if (!SourceNotificaciones.Where(a => a.Visto == false).Any())
                {
                    Singleton.HayNotificacionesSinLeer(false,string.Empty);
                }else
                {
                    Singleton.HayNotificacionesSinLeer(true, string.Format("{0} SIN LEER", SourceNotificaciones.Where(a => a.Visto == false).Count()));
                }
            }
        }

        /// <summary>
        /// The getter reads Singleton.Notificaciones directly, so after reloading it the change is
        /// raised by hand rather than through the setter.
        /// </summary>
        private async Task LoadDataAsync()
        {
            await Singleton.LoadNotificaciones();
            OnPropertyChanged("SourceNotificaciones");
        }

        /// <summary>
        /// After a day or night cell is edited the caption asks for confirmation only while at
        /// least one shift is chosen.
        /// </summary>
        public void ValidateFechaSelection()
        {
            FechasText = ListaFechasChofer.Any(f => f.Dia || f.Noche) ? "Confirmar" : "Aceptar";
        }

        /// <summary>
        /// Keeps the pending dates response in step with the edited rows.
        /// </summary>
        public void ChangeNotificationDate()
        {
            ResultChofer.Fechas = ListaFechasChofer.ToList();
        }

        /// <summary>
        /// Back-key variant of closing the dates popup: it only hides the popup and chains in
        /// read-all mode, without posting any edited dates.
        /// </summary>
        private void CloseNotificationFechas()
        {
            ShowFechasNotify = false;
            if (_leerTodas)
            {
                if (SourceNotificaciones.Where(a => a.Visto == false).Any())
                {
                    OpenNotificationCommand.Execute(SourceNotificaciones.Where(a => a.Visto == false).First());
                }
                else
                {
                    _leerTodas = false;
                }
            }
        }
        #endregion

        #region Constructor

        public NotificacionesViewModel()
        {
            ShowFechasNotify = false;
            ListaFechasChofer = new ObservableCollection<FechaChofer>();
            Singleton.ChangeFooterText(string.Empty);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Backed by Singleton.Notificaciones, so the list and its Visto flags are shared with
        /// whatever else reads that object.
        /// </summary>
        public ObservableCollection<MensajeNotificacion> SourceNotificaciones
        {
            get => Singleton.Notificaciones;
            set
            {
                if (Singleton.Notificaciones != value)
                {
                    Singleton.Notificaciones = value;
                    OnPropertyChanged("SourceNotificaciones");
                }
            }
        }

        public ObservableCollection<FechaChofer> ListaFechasChofer
        {
            get => _listaFechasChofer;
            set
            {
                if (_listaFechasChofer != value)
                {
                    _listaFechasChofer = value;
                    OnPropertyChanged("ListaFechasChofer");
                }
            }
        }

        /// <summary>
        /// Holds the last dates response; on confirm its Fechas are replaced by the edited list and
        /// posted, then it is set to null.
        /// </summary>
        public ResultadoFechasChofer ResultChofer { get; set; }

        public MensajeNotificacion NotificacionSelected
        {
            get => _notificacionSelected;
            set
            {
                if (_notificacionSelected != value)
                {
                    _notificacionSelected = value;
                    OnPropertyChanged("NotificacionSelected");
                    (TapNotificationCommand as Command).ChangeCanExecute();
                }
            }
        }
        
        public bool ShowNotification
        {
            get => _showNotification;
            set
            {
                if (_showNotification != value)
                {
                    _showNotification = value;
                    OnPropertyChanged("ShowNotification");
                    OnPropertyChanged("IsGridNotificacionesVisible");
                    (LoadItemsCommand as Command).ChangeCanExecute();
                }
            }
        }

        public bool EditarFechas
        {
            get => _editarFechas;
            set
            {
                if(_editarFechas != value)
                {
                    _editarFechas = value;
                    // "Confirmar" when the dates can be edited and will be posted on close,
                    // "Aceptar" when the popup is only informative.
                    if (EditarFechas)
                    {
                        FechasText = "Confirmar";
                    }
                    else
                    {
                        FechasText = "Aceptar";
                    }
                    OnPropertyChanged("EditarFechas");
                    OnPropertyChanged("FechasText");
                }
            }
        }

        public string FechasText
        {
            get => _fechasText;
            set
            {
                if(_fechasText != value)
                {
                    _fechasText = value;
                    OnPropertyChanged("FechasText");
                }
            }
        }

        public bool ShowFechasNotify
        {
            get => _showFechasNotify;
            set
            {
                if(_showFechasNotify != value)
                {
                    _showFechasNotify = value;
                    OnPropertyChanged("ShowFechasNotify");
                    OnPropertyChanged("IsGridNotificacionesVisible");
                    (LoadItemsCommand as Command).ChangeCanExecute();
                }
            }
        }

        /// <summary>
        /// The list grid shows only when neither popup is open.
        /// </summary>
        public bool IsGridNotificacionesVisible => !ShowNotification && !ShowFechasNotify;
        
        #endregion

        #region Commands
        /// <summary>
        /// Wraps ShowNotificacion and ignores null items; calls through Execute from the close
        /// handlers start it without awaiting.
        /// </summary>
        public ICommand OpenNotificationCommand => _openNotificationCommand ?? (_openNotificationCommand = new Command<MensajeNotificacion>(async (e) =>
            {
                if (e != null) { await ShowNotificacion(e); }
            })
        );

        /// <summary>
        /// Opens Hyperlink_Url in the in-app browser; it can run only when a message is selected
        /// and its Hyperlink flag is true.
        /// </summary>
        public ICommand TapNotificationCommand => _tapNotificationCommand ?? (_tapNotificationCommand = new Command(async () => {
            await Application.Current.MainPage.Navigation.PushModalAsync(new View.NavegadorView { BindingContext = new ViewModel.NavegadorViewModel(NotificacionSelected.Hyperlink_Url) });
        }, () => NotificacionSelected != null &&NotificacionSelected.Hyperlink));

        /// <summary>
        /// In read-all mode this opens the first unseen message; since opening confirms it as read,
        /// each close advances while the server confirms reads, and the walk ends when none are
        /// unseen.
        /// </summary>
        public ICommand CloseNotificationCommand => _closeNotificationCommand ?? (_closeNotificationCommand = new Command(() => {
            ShowNotification = false;
            if (_leerTodas)
            {
                if (SourceNotificaciones.Where(a => a.Visto == false).Any())
                {
                    OpenNotificationCommand.Execute(SourceNotificaciones.Where(a => a.Visto == false).First());
                }
                else
                {
                    _leerTodas = false;
                }
            }
        }));

        /// <summary>
        /// When the dates are editable, the edited list is posted and the result is shown before
        /// chaining, and ResultChofer and EditarFechas are reset so the next message starts clean.
        /// </summary>
        public ICommand CloseNotifyFechasCommand => _closeNotifyFechasCommand ?? (_closeNotifyFechasCommand = new Command(async () => {
            ShowFechasNotify = false;
            if (EditarFechas)
            {
                ConsultasWebService service = new ConsultasWebService();
                // Replaces the server's list with the bound copies so changes to Dia or Noche made
                // in the popup are what gets sent.
                ResultChofer.Fechas = ListaFechasChofer.ToList();
                ResponseClient response = await service.PostFechasChofer(ResultChofer);
                if (response.Mensaje == "Ok")
                {
                    // On success the alert body is the server's Response text.
                    await Application.Current.MainPage.DisplayAlert("Su disponibilidad fue confirmada", response.Response.ToString().Trim(), "Ok");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Fechas Chofer", "Detalle al confirmar disponibilidad", "Ok");
                }
                ResultChofer = null;
                EditarFechas = false;
            }
            if (_leerTodas)
            {
                if (SourceNotificaciones.Where(a => a.Visto == false).Any())
                {
                    OpenNotificationCommand.Execute(SourceNotificaciones.Where(a => a.Visto == false).First());
                }
                else
                {
                    _leerTodas = false;
                }
            }
        }));

        public bool IsBusy
        {
            get => _isbusy;
            set
            {
                _isbusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        public ICommand LoadItemsCommand => _loadItemsCommand ?? (_loadItemsCommand = new Command(async () => {
            IsBusy = false;
            await LoadDataAsync();
            OnPropertyChanged("IsBusy");
        }, () => !ShowNotification && !ShowFechasNotify));
        #endregion

        #region Public Methods

        /// <summary>
        /// Loads first, then records leerTodas before opening anything so the close handlers know
        /// whether to chain. With an id above zero it opens that message if it is in the list and
        /// no popup is already visible. Example: id 0, leerTodas true and two unseen messages: the
        /// first opens, closing it opens the second, and closing that clears _leerTodas.
        /// </summary>
        public async Task Inicializar(decimal idNotificacion, bool leerTodas, bool isPopUpVisible = false)
        {
            await LoadDataAsync();
            _leerTodas = leerTodas;
            if (idNotificacion > 0)
            {
                if (SourceNotificaciones.Any(a => a.Id_Mensaje == idNotificacion))
                {
                    if (!isPopUpVisible)
                    {
                        await ShowNotificacion(SourceNotificaciones.FirstOrDefault(a => a.Id_Mensaje == idNotificacion));
                    }
                }
            }
            else
            {
                if(leerTodas)
                {
                    if (SourceNotificaciones.Where(a => a.Visto == false).Any())
                    {
                        await ShowNotificacion(SourceNotificaciones.FirstOrDefault(a => a.Visto == false));
                    }
                }
            }            
        }

        /// <summary>
        /// In read-all mode the back key is always consumed, even with no popup open, so the page
        /// stays until _leerTodas is cleared. Otherwise it is consumed only to close an open popup.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            if (_leerTodas)
            {
                if (ShowNotification)
                {
                    CloseNotificationCommand.Execute(null);
                }
                else if (ShowFechasNotify)
                {
                    CloseNotificationFechas();
                }
                return true;
            }
            else
            {
                if (ShowNotification)
                {
                    CloseNotificationCommand.Execute(null);
                    return true;
                }
                else if (ShowFechasNotify)
                {
                    CloseNotificationFechas();
                    return true;
                }
            }
            return base.OnBackButtonPressed();
        }
        #endregion
    }
}
