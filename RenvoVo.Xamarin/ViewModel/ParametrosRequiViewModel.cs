/*
 * Shows the list of requisitions from the web service and, when one is picked as Requi, loads its
 * detail for the stored NIP into bindable fields: area, basic equipment, reason, the IVR, Salida
 * and JLarga flags, and exit hours. SaveCommand posts the selected requisition's three flags and
 * hours back. The Requi setter starts LoadDetalle without awaiting, so the fields update when the
 * latest pick's response arrives. AllowSave changes only on a successful detail load, from Is_Admin
 * or Is_Nomb.
 * Every call reports service errors and exceptions as alerts and clears the busy flag.
 */
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Content;
using RenvoVo.Xamarin.Interfaces;
using RenvoVo.Xamarin.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class ParametrosRequiViewModel : ContentViewModel
    {
        #region Variables
        private bool _showActivityIndicator;
        private ObservableCollection<ResultadoRequisicion> _sourceRequis;
        private ResultadoRequisicion _requi;
        private string _area;
        private string _equipoBasico;
        private string _motivo;
        private bool _ivr;
        private bool _salida;
        private bool _jlarga;
        private string _hrsSalida;
        private ICommand _saveCommand;
        private bool _allowSave;
        #endregion

        #region Methods
        /// <summary>
        /// Replaces SourceRequis with a new collection; the current Requi selection and its detail
        /// fields are left as they are.
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                ShowActivityIndicator = true;
                DependencyService.Get<IDevice>();
                ConsultasWebService service = new ConsultasWebService();
                ResponseClient response = await service.GetParametrosRequiQUATEZO();
                if (response.Mensaje.Trim().Equals("Ok"))
                {
                    // If Response is not a List<ResultadoRequisicion>, the cast gives null and
                    // building the collection throws, which the catch reports.
                    System.Collections.Generic.List<ResultadoRequisicion> requisiciones = response.Response as System.Collections.Generic.List<ResultadoRequisicion>;
                    SourceRequis = new ObservableCollection<ResultadoRequisicion>(requisiciones);
                    ShowActivityIndicator = false;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error al conectar con el servicio", response.Mensaje.Trim(), "Ok");
                    ShowActivityIndicator = false;
                }
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                ShowActivityIndicator = false;
            }
        }

        /// <summary>
        /// Called only from the Requi setter with a non-null selection, using that requisition's
        /// REQUI and the stored NIP.
        /// </summary>
        private async Task LoadDetalle()
        {
            try
            {
                ShowActivityIndicator = true;
                DependencyService.Get<IDevice>();
                string nip = Application.Current.Properties["NIP"].ToString();
                ConsultasWebService service = new ConsultasWebService();
                ResultadoRequisicion pedida = Requi;
                ResponseClient response = await service.GetParametrosDetalleRequiQUATEZO(pedida.REQUI, nip);
                // A requisition picked meanwhile has its own load under way, whose answer alone
                // fills the fields and clears the busy flag.
                if (Requi != null && Requi != pedida)
                    return;
                if (response.Mensaje.Trim().Equals("Ok"))
                {
                    ResultadoDetRequisicion requi = response.Response as ResultadoDetRequisicion;
                    // Each description is trimmed, so a null description throws and is reported by
                    // the catch; fields already assigned above it keep their new values.
                    Area = requi.CC_DESCRIPCION.Trim();
                    EquipoBasico = requi.EQUI_DESCRIPCION.Trim();
                    Motivo = requi.MO_DESCRIPCION.Trim();
                    IVR = requi.IVR_DISABLE;
                    Salida = requi.CDA_OUT_PERMIT;
                    JLarga = requi.JORNADA_LARGA;
                    // Hours are kept as text for binding; SaveCommand parses them back with
                    // Int16.Parse.
                    HrsSalida = requi.CDA_OUT_HRS.ToString();
                    // Saving is allowed when the detail marks the user as Is_Admin or Is_Nomb.
                    AllowSave = requi.Is_Admin || requi.Is_Nomb;
                    ShowActivityIndicator = false;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error al conectar con el servicio", response.Mensaje.Trim(), "Ok");
                    ShowActivityIndicator = false;
                }
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                ShowActivityIndicator = false;
            }
        }
        #endregion

        #region Constructor

        #endregion

        #region Properties

        /// <summary>
        /// Each busy change re-evaluates SaveCommand, so saving is disabled while any load or save
        /// is running.
        /// </summary>
        public bool ShowActivityIndicator
        {
            get => _showActivityIndicator;
            set
            {
                if (_showActivityIndicator != value)
                {
                    _showActivityIndicator = value;
                    OnPropertyChanged("ShowActivityIndicator");
                    (SaveCommand as Command).ChangeCanExecute();
                }
            }
        }

        public ObservableCollection<ResultadoRequisicion> SourceRequis
        {
            get => _sourceRequis;
            set
            {
                if (_sourceRequis != value)
                {
                    _sourceRequis = value;
                    OnPropertyChanged("SourceRequis");
                }
            }
        }

        /// <summary>
        /// The change check means picking the same requisition again does not reload its detail.
        /// Setting null only clears the selection; the detail fields keep their last values.
        /// </summary>
        public ResultadoRequisicion Requi
        {
            get => _requi;
            set
            {
                if (_requi != value)
                {
                    _requi = value;
                    OnPropertyChanged("Requi");
                    (SaveCommand as Command).ChangeCanExecute();
                    if (_requi != null)
                    {
                        _ = LoadDetalle();
                    }
                }
            }
        }

        public string Area
        {
            get => _area;
            set
            {
                if (_area != value)
                {
                    _area = value;
                    OnPropertyChanged("Area");
                }
            }
        }

        public string EquipoBasico
        {
            get => _equipoBasico;
            set
            {
                if (_equipoBasico != value)
                {
                    _equipoBasico = value;
                    OnPropertyChanged("EquipoBasico");
                }
            }
        }

        public string Motivo
        {
            get => _motivo;
            set
            {
                if (_motivo != value)
                {
                    _motivo = value;
                    OnPropertyChanged("Motivo");
                }
            }
        }

        public bool IVR
        {
            get => _ivr;
            set
            {
                if(_ivr != value)
                {
                    _ivr = value;
                    OnPropertyChanged("IVR");
                }
            }
        }

        public bool Salida
        {
            get => _salida;
            set
            {
                if (_salida != value)
                {
                    _salida = value;
                    OnPropertyChanged("Salida");
                }
            }
        }

        public bool JLarga
        {
            get => _jlarga;
            set
            {
                if (_jlarga != value)
                {
                    _jlarga = value;
                    OnPropertyChanged("JLarga");
                }
            }
        }

        public string HrsSalida
        {
            get => _hrsSalida;
            set
            {
                if(_hrsSalida != value)
                {
                    _hrsSalida = value;
                    OnPropertyChanged("HrsSalida");
                }
            }
        }
        #endregion

        #region Commands
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new Command(async () => {
            try
            {
                ShowActivityIndicator = true;
                DependencyService.Get<IDevice>();
                string nip = Application.Current.Properties["NIP"].ToString();
                ConsultasWebService service = new ConsultasWebService();
                // HrsSalida must parse as a 16-bit integer (-32768 to 32767); a value such as
                // "abc" or "40000" throws and is shown by the catch alert, and nothing is posted.
                ResponseClient response = await service.PostParametrosRequiQUATEZO(Requi.REQUI, IVR, Salida, Int16.Parse(HrsSalida), JLarga, nip);
                if (response.Mensaje.Trim().Equals("Ok"))
                {
                    // Success here is a Response text of exactly "OK" after trimming, which is
                    // separate from the Mensaje "Ok" check above. Any other text is shown as the
                    // reason the save failed.
                    if (response.Response.ToString().Trim() == "OK")
                    {
                        await Application.Current.MainPage.DisplayAlert("Parametros de Requisiciones", "Se guardaron los cambios.", "Ok");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("No se guardaron los cambios", response.Response.ToString().Trim(), "Ok");
                    }
                    ShowActivityIndicator = false;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error al conectar con el servicio", response.Mensaje.Trim(), "Ok");
                    ShowActivityIndicator = false;
                }
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                ShowActivityIndicator = false;
            }
        }, () => Requi != null && AllowSave && !ShowActivityIndicator));

        public bool AllowSave
        {
            get => _allowSave;
            set
            {
                if (_allowSave != value)
                {
                    _allowSave = value;
                    OnPropertyChanged("AllowSave");
                    (SaveCommand as Command).ChangeCanExecute();
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Runs without awaiting; LoadData catches its own errors and reports them as alerts.
        /// </summary>
        public void Inicializar()
        {
            _ = LoadData();
        }
        public override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        #endregion
    }
}
