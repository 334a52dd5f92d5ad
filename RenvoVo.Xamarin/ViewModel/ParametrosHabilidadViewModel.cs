/*
 * Loads the skill-parameter rows for the person whose NIP is stored in
 * Application.Current.Properties, lets the view edit them, and posts back only the rows flagged
 * Editado. Inicializar starts the load without awaiting it. LoadData clears every row's Editado
 * flag and stamps the NIP on each row, so the editing view is what sets Editado. The loaded list,
 * AllowSave and ShowActivityIndicator together gate SaveCommand, and each of their setters
 * re-evaluates it. Service errors and exceptions are reported as alerts, and both paths clear the
 * busy indicator.
 */
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Content;
using RenvoVo.Xamarin.Interfaces;
using RenvoVo.Xamarin.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenvoVo.Xamarin.ViewModel
{
    public class ParametrosHabilidadViewModel:ContentViewModel
    {
        #region Variables
        private ObservableCollection<ResultadoDomingosCont> _parametrosHabilidades;
        private bool _showActivityIndicator;
        private ICommand _saveCommand;
        private bool _allowSave;
        #endregion

        #region Methods
        private async Task LoadData()
        {
            try
            {
                ShowActivityIndicator = true;
                DependencyService.Get<IDevice>();
                // The "NIP" key must already be stored; a missing key throws and ends in the catch
                // alert.
                string nip = Application.Current.Properties["NIP"].ToString();
                ConsultasWebService service = new ConsultasWebService();
                ResponseClient response = await service.GetParametrosHabilidadesQUATEZO(nip);
                if (response.Mensaje.Trim().Equals("Ok"))
                {                    
                    // If Response is not a List<ResultadoDomingosCont>, the cast yields null and
                    // the ObservableCollection constructor throws, which is reported by the catch
                    // below.
                    ParametrosHabilidades = new ObservableCollection<ResultadoDomingosCont>(response.Response as System.Collections.Generic.List<ResultadoDomingosCont>);
                    // ForEach here is the extension from Xamarin.Forms.Internals; it resets the
                    // change flag so a fresh load starts with nothing to save.
                    ParametrosHabilidades.ForEach(a =>
                    {
                        a.Editado = false;
                        a.NIP = nip;
                    });
                    // Saving is offered if at least one row can be edited, e.g. rows with
                    // AllowEdit false and true give true.
                    AllowSave = ParametrosHabilidades.Any(x => x.AllowEdit);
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

        public ObservableCollection<ResultadoDomingosCont> ParametrosHabilidades
        {
            get => _parametrosHabilidades;
            set
            {
                if (_parametrosHabilidades != value)
                {
                    _parametrosHabilidades = value;
                    OnPropertyChanged("ParametrosHabilidades");
                    (SaveCommand as Command).ChangeCanExecute();
                }
            }
        }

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
        #endregion

        #region Commands
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new Command(async () =>
        {
            try
            {
                ShowActivityIndicator = true;
                DependencyService.Get<IDevice>();
                ConsultasWebService service = new ConsultasWebService();
                // Only rows marked Editado are sent; if none were touched, an empty list is
                // posted.
                ResponseClient response = await service.PostParametrosHabilidadesQUATEZO(ParametrosHabilidades.Where(a => a.Editado).ToList());
                if(response.Mensaje.Trim().Equals("Ok"))
                {
                    // An empty Response text means the save succeeded; any other text is the
                    // server's reason and is shown under "No se guardaron los cambios".
                    if (response.Response.ToString().Trim() == "")
                    {
                        await Application.Current.MainPage.DisplayAlert("Parametros de Habilidades", "Se guardaron los cambios.", "Ok");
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
        }, () => ParametrosHabilidades != null && ParametrosHabilidades.Count > 0 && AllowSave && !ShowActivityIndicator));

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
