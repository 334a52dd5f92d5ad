/*
 * Looks up the customs status of loose cargo by plate. ConsultarCommand normalizes the typed Placa
 * and calls ConsultasWebService.GetAduanaCargaSuelta. A found record is copied field by field into
 * the display properties and HayRegistros is set true. Consultado marks that a query finished, and
 * AceptarCommand clears the input and results for a new search. ShowActivityIndicator is the busy
 * flag behind the enabled state of the plate field and the query button.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

using RenvoVo.Xamarin.Services;
using RenvoVo.Models.Models;

namespace RenvoVo.Xamarin.ViewModel
{
    public class AduanaCargaSueltaViewModel : ContentViewModel
    {
        #region Declaraciones
        /// <summary>
        /// Both commands are built on first access and reused afterward.
        /// </summary>
        ICommand _consultarCommand;
        ICommand _aceptarCommand;
        /// <summary>
        /// Placa is the user's input; Placas holds the plate as returned by the service.
        /// </summary>
        string _placa;
        string _placas;
        string _aduanal;
        string _terminal;
        string _pedimentos;
        string _fechaSalida;
        string _asociada;
        string _bultos;
        bool _hayRegistros;
        bool _showActivityIndicator;
        /// <summary>
        /// Becomes true once a query completes without a service error, whether or not a record was
        /// found.
        /// </summary>
        bool _consultado;
        #endregion Declaraciones

        #region Constructor
        public AduanaCargaSueltaViewModel()
        {
        }
        #endregion Constructor

        #region Propiedades
        

        public string Placa
        {
            get
            {
                return _placa;
            }
            set
            {
                if (_placa != value)
                {
                    _placa = value;
                    OnPropertyChanged("Placa");
                    // Whether the query button is enabled depends on the plate text, so that is
                    // re-announced here.
                    OnPropertyChanged("IsConsultarEnabled");
                }
            }
        }

        /// <summary>
        /// ConsultarCommand has no can-execute predicate, so this property carries the rule: a
        /// non-empty plate and no query in progress.
        /// </summary>
        public bool IsConsultarEnabled
        {
            get
            {
                return !string.IsNullOrEmpty(Placa) && !ShowActivityIndicator;
            }
        }

        public bool IsPlacaEnabled
        {
            get
            {
                return !ShowActivityIndicator;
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
                    OnPropertyChanged("IsPlacaEnabled");
                    // Both enabled flags read ShowActivityIndicator, so they must be refreshed
                    // along with it.
                    OnPropertyChanged("IsConsultarEnabled");
                }
            }
        }


        public bool Consultado
        {
            get
            {
                return _consultado;
            }
            set
            {
                if (_consultado != value)
                {
                    _consultado = value;
                    OnPropertyChanged("Consultado");
                }
            }
        }


        public string Placas
        {
            get
            {
                return _placas;
            }
            set
            {
                if(_placas != value)
                {
                    _placas = value;
                    OnPropertyChanged("Placas");
                }
            }
        }

        public string Aduanal
        {
            get
            {
                return _aduanal;
            }
            set
            {
                if (_aduanal != value)
                {
                    _aduanal = value;
                    OnPropertyChanged("Aduanal");
                }
            }
        }


        public string Terminal
        {
            get
            {
                return _terminal;
            }
            set
            {
                if (_terminal != value)
                {
                    _terminal = value;
                    OnPropertyChanged("Terminal");
                }
            }
        }

        public string Pedimentos
        {
            get
            {
                return _pedimentos;
            }
            set
            {
                if (_pedimentos != value)
                {
                    _pedimentos = value;
                    OnPropertyChanged("Pedimentos");
                }
            }
        }

        public string Asociada
        {
            get
            {
                return _asociada;
            }
            set
            {
                if (_asociada != value)
                {
                    _asociada = value;
                    OnPropertyChanged("Asociada");
                }
            }
        }

        public string FechaSalida
        {
            get
            {
                return _fechaSalida;
            }
            set
            {
                if (_fechaSalida != value)
                {
                    _fechaSalida = value;
                    OnPropertyChanged("FechaSalida");
                }
            }
        }


        public string Bultos
        {
            get
            {
                return _bultos;
            }
            set
            {
                if (_bultos != value)
                {
                    _bultos = value;
                    OnPropertyChanged("Bultos");
                }
            }
        }

        /// <summary>
        /// NoHayRegistros has no backing field of its own, so its change is raised from this
        /// setter.
        /// </summary>
        public bool HayRegistros
        {
            get
            {
                return _hayRegistros;
            }
            set
            {
                if (_hayRegistros != value)
                {
                    _hayRegistros = value;
                    OnPropertyChanged("HayRegistros");
                    OnPropertyChanged("NoHayRegistros");
                }
            }
        }

        public bool NoHayRegistros
        {
            get
            {
                return !_hayRegistros;
                
            }
        }

        #endregion Propiedades

        #region Comandos

        public ICommand ConsultarCommand
        {
            get
            {
                return _consultarCommand ??
                    (_consultarCommand = new Command(async () =>
                    {
                        try
                        {
                            // Turned on before the await so the plate field and button report
                            // disabled while the request runs.
                            ShowActivityIndicator = true;                            

                            ConsultasWebService consultasWebService = new ConsultasWebService();
                            // The plate is trimmed and upper-cased before sending, so " abc 12 "
                            // becomes "ABC 12". A null Placa throws here and is reported by the
                            // catch below.
                            ResponseClient respuesta = await consultasWebService.GetAduanaCargaSuelta(Placa.Trim().ToUpper()) ;


                            if (respuesta.Mensaje.Trim().Equals("Ok"))
                            {
                                ResultadoCargaSuelta datos = respuesta.Response as ResultadoCargaSuelta;

                                // An empty PLACAS in an Ok response means no record matched. In
                                // that case only HayRegistros changes, and the other display
                                // fields keep whatever they last held.
                                if (!string.IsNullOrEmpty(datos.PLACAS))
                                {
                                    Placas = datos.PLACAS;
                                    Aduanal = datos.ADUANAL;
                                    FechaSalida = datos.FECHA_SALIDA;
                                    Pedimentos = datos.PEDIMENTOS;
                                    // The package count is turned into text; a null count becomes
                                    // an empty string.
                                    Bultos = datos.BULTOS?.ToString() ?? "";
                                    Terminal = datos.TERMINAL;
                                    Asociada = datos.ASOCIADA;
                                    HayRegistros = true;
                                }
                                else
                                    HayRegistros = false;
                            }
                            else
                            {
                                // A non-Ok Mensaje returns early, so Consultado keeps its previous
                                // value.
                                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", respuesta.Mensaje.Trim(), "Ok");
                                ShowActivityIndicator = false;
                                return;
                            }


                            ShowActivityIndicator = false;
                            // Reached for both found and not-found results.
                            Consultado = true;
                        }
                        catch(Exception ex)
                        {
                            // Any exception ends here, including the one raised when Response is
                            // not a ResultadoCargaSuelta and the as cast yields null. The message
                            // is shown and the busy flag cleared.
                            await Application.Current.MainPage.DisplayAlert("Ocurrio un error", ex.Message, "Ok");
                            ShowActivityIndicator = false;
                        }
                    }));

            }
        }


        public ICommand AceptarCommand
        {
            get
            {
                // Resets the input, every result text and Consultado. HayRegistros is not touched,
                // so it still reflects the last query.
                return _aceptarCommand ??
                    (_aceptarCommand = new Command(() =>
                    {
                        Placa = "";
                        Consultado = false;
                        Placas = "";
                        Aduanal = "";
                        FechaSalida = "";
                        Pedimentos = "";
                        Bultos = "";
                        Terminal = "";
                        Asociada = "";

                    }));

            }
        }


        #endregion Comandos

        #region Métodos
        /// <summary>
        /// Only hides the result area; the input and result texts stay as they are.
        /// </summary>
        public void Inicializar()
        {
            Consultado = false;
        }


        public override bool OnBackButtonPressed()
        {
            // Adds nothing to the base behaviour.
            return base.OnBackButtonPressed();
        }
        #endregion Métodos

    }
}
