/*
 * Loads and saves the authorization rules for the employee recorded at activation. LoadData reads
 * NumEmpleado from Application.Current.Properties, fetches the rules with
 * GetConfiguracionReglasQUATEZO and replaces ReglasAutorizacion with a new collection. SaveCommand
 * posts only the rules flagged Editado, shows the service's answer and then reloads, so the list
 * matches the server. Both the busy flag and the collection feed SaveCommand's can-execute check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using System.Threading.Tasks;

using RenvoVo.Xamarin.Services;
using RenvoVo.Models.Models;

using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace RenvoVo.Xamarin.ViewModel
{
    public class ConfigReglasViewModel: ContentViewModel
    {

        #region Declaraciones


        ObservableCollection<ConfigReglaNombramiento> _reglasAutorizacion;

        bool _showActivityIndicator;
        ICommand _saveCommand;
        bool _allowSave;
        #endregion Declaraciones


        #region Métodos

        private async Task LoadData()
        {
            try
            {
                ShowActivityIndicator = true;

                // NumEmpleado was stored as a string at activation and is parsed back here. A
                // missing key or non-numeric text throws, and the catch reports it.
                int numEmpleado = Convert.ToInt32(Application.Current.Properties["NumEmpleado"].ToString().Trim());

                ConsultasWebService consultasWebService = new ConsultasWebService();

                ResponseClient respuesta = await consultasWebService.GetConfiguracionReglasQUATEZO(numEmpleado);


                if (respuesta.Mensaje.Trim().Equals("Ok"))
                {
                    
                    // The whole collection is replaced rather than refilled, which raises the
                    // property change and re-checks SaveCommand. If Response is not a List of
                    // ConfigReglaNombramiento, the as cast gives null and the constructor throws
                    // into the catch.
                    ReglasAutorizacion = new ObservableCollection<ConfigReglaNombramiento>(respuesta.Response as List<ConfigReglaNombramiento>);
                    

                    ShowActivityIndicator = false;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error al conectar con el servicio", respuesta.Mensaje.Trim(), "Ok");
                    ShowActivityIndicator = false;
                    return;
                }


            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                ShowActivityIndicator = false;
            }

        }
        #endregion Métodos
                
        #region Propiedades

        public ObservableCollection<ConfigReglaNombramiento> ReglasAutorizacion
        {
            get
            {
                return _reglasAutorizacion;
            }

            set
            {
                if (_reglasAutorizacion != value)
                {
                    _reglasAutorizacion = value;
                    OnPropertyChanged("ReglasAutorizacion");
                    // Saving needs a non-empty list, so a new collection re-evaluates the
                    // predicate.
                    SaveCommand.ChangeCanExecute();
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
                    // Being busy also blocks saving, so the button disables while loading or
                    // posting.
                    SaveCommand.ChangeCanExecute();
                }
            }
        }

        #endregion Propiedades

        #region Comandos        


        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ??
                    (_saveCommand = new Command(async () =>
                    {
                        try
                        {
                            
                            ShowActivityIndicator = true;

                            ConsultasWebService consultasWebService = new ConsultasWebService();

                            // Unchanged rules are filtered out; if none has Editado set, an empty
                            // list is still posted.
                            ResponseClient respuesta = await consultasWebService.PostConfiguracionReglasQUATEZO( ReglasAutorizacion.Where(a => a.Editado).ToList());                            



                            if (respuesta.Mensaje.Trim().Equals("Ok"))
                            {
                                // Inside an Ok answer, an empty Response text is treated as
                                // success; any other text is the service's explanation and is
                                // shown as a refusal.
                                if (respuesta.Response.ToString().Trim() == "")
                                {
                                    await Application.Current.MainPage.DisplayAlert("Configuración de Reglas", "Se guardaron los cambios.", "Ok");
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("No se guardaron los cambios", respuesta.Response.ToString().Trim(), "Ok");
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error al conectar con el servicio", respuesta.Mensaje.Trim(), "Ok");
                            }
                            
                            
                            // The reload runs after success, refusal or connection error alike,
                            // and LoadData clears the busy flag on each of its own paths.
                            await LoadData();
                            
                            ShowActivityIndicator = false;
                        }
                        catch (Exception e)
                        {
                            await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                            ShowActivityIndicator = false;
                        }
                    }, () =>
                    {
                        // Saving requires a loaded, non-empty list and no operation in progress.
                        return (ReglasAutorizacion != null && ReglasAutorizacion.Count > 0 && !ShowActivityIndicator);
                    }));
                
            }
        }        

        #endregion Comandos

        #region Métodos
        public void Inicializar()
        {
            // The task is not awaited, so Inicializar returns before the rules arrive. LoadData's
            // own try/catch reports any failure.
            LoadData();
        }


        public override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        #endregion
    }
}
