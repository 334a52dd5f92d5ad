/*
 * Drives the activation screen: ConsultasWebService.Activar checks the typed access key and
 * numeric PIN, and on success the employee's data goes into Application.Current.Properties for
 * later screens to read. The master key literal is handled the same way everywhere: it disables
 * the PIN field, clears the PIN and lets activation go ahead with a PIN of 0.
 * ShowActivityIndicator is the busy flag that disables the inputs and the command while a call is
 * pending. After a successful activation, OkCommand or the back button moves on to the menu.
 */
using System;
using System.Windows.Input;

using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Services;

using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class AccesarViewModel: ContentViewModel
    {
        
        #region Declaraciones        
        ICommand _accesarCommand;
        ICommand _okCommand;
        bool _showActivityIndicator;
        string _llaveAcceso;
        string _nip;
        /// <summary>
        /// Becomes true only after a successful activation; OnBackButtonPressed reads it to decide
        /// whether to open the menu.
        /// </summary>
        bool _activacionOk;
        #endregion Declaraciones

        #region Constructor        
        public AccesarViewModel()
        {            
            // Wipes any session values from an earlier activation, so each new instance starts
            // without NIP, AccessKey or employee entries.
            Application.Current.Properties.Clear();
            ActivacionOk = false;
        }
        #endregion Constructor


        #region Propiedades


        public string NIP
        {
            get
            {
                return _nip;
            }
            set
            {
                if (_nip != value)
                {
                    _nip = value;
                    OnPropertyChanged("NIP");
                    AccesarCommand.ChangeCanExecute();
                }
            }
        }


        public string LlaveAcceso
        {
            get
            {
                return _llaveAcceso;
            }
            set
            {
                if(_llaveAcceso != value)
                {
                    _llaveAcceso = value;
                    OnPropertyChanged("LlaveAcceso");
                    // Whether the PIN field is enabled depends on the key, so that is re-announced
                    // whenever the key changes.
                    OnPropertyChanged("IsNumEmpleadoEnabled");
                    AccesarCommand.ChangeCanExecute();
                }
            }
        }

        public bool IsLlaveAccesoEnabled
        {
            get
            {
                return !ShowActivityIndicator;
            }
            
        }

        /// <summary>
        /// This getter has a side effect. When the key matches the master literal after ToUpper, it
        /// blanks NIP, which fires NIP's notification and re-checks the command. Example: key
        /// "master_access_key" returns false and empties NIP; key "ABC" with the indicator off
        /// returns true.
        /// </summary>
        public bool IsNumEmpleadoEnabled
        {
            get
            {

                if (LlaveAcceso?.ToUpper() == "MASTER_ACCESS_KEY")
                    NIP = "";

                return (LlaveAcceso?.ToUpper() != "MASTER_ACCESS_KEY") && !ShowActivityIndicator;
            }
        }

        /// <summary>
        /// Follows the same rule as the command's can-execute predicate. With the master key only a
        /// non-empty key is needed; otherwise both key and PIN must be non-empty, and never while
        /// busy.
        /// </summary>
        public bool IsAccesarEnabled
        {
            get
            {
                if (LlaveAcceso?.ToUpper() == "MASTER_ACCESS_KEY")
                    return !string.IsNullOrEmpty(LlaveAcceso) && !ShowActivityIndicator;
                else
                    return !string.IsNullOrEmpty(LlaveAcceso) && !string.IsNullOrEmpty(NIP) && !ShowActivityIndicator;
                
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
                    OnPropertyChanged("IsLlaveAccesoEnabled");
                    OnPropertyChanged("IsNumEmpleadoEnabled");
                    AccesarCommand.ChangeCanExecute();
                }
            }
        }

        public bool ActivacionOk
        {
            get
            {
                
                return _activacionOk;
            }
            set
            {
                if (_activacionOk != value)
                {
                    _activacionOk = value;
                    OnPropertyChanged("ActivacionOk");
                }
            }
        } 



        #endregion Propiedades

        #region Métodos, ICommands

        public ICommand AccesarCommand
        {
            get
            {
                return _accesarCommand ??
                    (_accesarCommand = new Command(async () =>
                    {
                        // nip stays 0 when the PIN does not parse, and 0 goes to the service only
                        // when the master key let the check through. Example: PIN "0042" sends 42;
                        // an empty PIN with the master key sends 0.
                        int nip = 0;                        
                        ShowActivityIndicator = true;
                        

                        //permitir admitir acceso con llave excepción si se desea reingresar a la aplicación

                        

                        if (int.TryParse(NIP, out nip) || LlaveAcceso.ToUpper() == "MASTER_ACCESS_KEY")
                        {
                            ConsultasWebService consultasWebService = new ConsultasWebService();
                            
                            ResponseClient respuesta = await consultasWebService.Activar(nip, LlaveAcceso.Trim());


                            // The outer Mensaje reports the call's result. Only the trimmed,
                            // case-sensitive text "Ok" counts as success; any other text is shown
                            // as the error.
                            if (respuesta.Mensaje.Trim().Equals("Ok"))
                            {

                                 DatosAcceso datos = (DatosAcceso)respuesta.Response;

                                 // An empty Mensaje inside the payload means the activation was
                                 // accepted; otherwise it holds the service's reason for refusing
                                 // it.
                                 if (string.IsNullOrEmpty(datos.Mensaje))
                                 {
                                    // Properties is cleared again so no earlier value sits beside
                                    // the new ones. NumEmpleado is stored as a string, and the
                                    // rules screen parses it back to an int.
                                    Application.Current.Properties.Clear();
                                    Application.Current.Properties["NIP"] = nip;
                                    Application.Current.Properties["AccessKey"] = LlaveAcceso;
                                    Application.Current.Properties["NameAccessKey"] = datos.TipoLlaveAcceso.Trim();
                                    Application.Current.Properties["NombreEmpleado"] = datos.Nombre_Empleado.Trim();
                                    Application.Current.Properties["NumEmpleado"] = datos.Num_Empleado.ToString();

                                    ActivacionOk = true;

                                    ShowActivityIndicator = false;

                                 }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("No es posible accesar", datos.Mensaje.Trim(), "Ok");
                                    ShowActivityIndicator = false;
                                    return;
                                }

                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", respuesta.Mensaje.Trim(), "Ok");
                                ShowActivityIndicator = false;
                                return;
                            }
                        }
                        else
                        {
                            // Reached when the PIN is not an integer and the key is not the master
                            // key, for example PIN "12a4".
                            await Application.Current.MainPage.DisplayAlert("Error", "El NIP no es valido", "Ok");
                            ShowActivityIndicator = false;
                        }

                        

                    }, 
                    () =>
                    {
                        // The master key needs no PIN, and any other key needs a non-empty one. A
                        // non-numeric PIN still passes here and is rejected inside the command.
                        return !string.IsNullOrEmpty(LlaveAcceso) && !ShowActivityIndicator && ((LlaveAcceso?.ToUpper() == "MASTER_ACCESS_KEY") || (!string.IsNullOrEmpty(NIP)));
                    } ));
                
            }
        } //Fin ICommand AccesarCommand



        public ICommand OkCommand
        {
            get
            {
                return _okCommand ??
                    (_okCommand = new Command(async () =>
                    {
                        await Singleton.LoadMenu();
                    }));                
            }
        }
        #endregion Métodos, ICommands

        #region Métodos
        public override bool OnBackButtonPressed()
        {

            // The menu opens only after activation succeeded; the base result is returned in both
            // cases.
            if (ActivacionOk)
            {
                OkCommand.Execute(null);
            }
            
            return base.OnBackButtonPressed();
        }
        #endregion Métodos
    }
}
