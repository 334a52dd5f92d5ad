/*
 * Looks up the customs status of a container by its number. ConsultarCommand normalizes
 * NumContenedor, calls ConsultasWebService.GetAduanaContenedor and copies a found
 * ResultadoContenedor into eight display properties, setting HayRegistros. Consultado becomes true
 * after any query that returns an Ok answer, and AceptarCommand clears the input and results.
 * While ShowActivityIndicator is on, both the number entry and the query button report themselves
 * disabled.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

using RenvoVo.Xamarin.Services;
using RenvoVo.Models.Models;

namespace RenvoVo.Xamarin.ViewModel
{
    public class AduanaContenedorViewModel : ContentViewModel
    {
        #region Declaraciones
        /// <summary>
        /// Commands are created lazily and cached, so every read of the property returns the same
        /// instance.
        /// </summary>
        ICommand _consultarCommand;
        ICommand _aceptarCommand;
        /// <summary>
        /// NumContenedor is what the user typed; Contenedor is the number echoed back by the
        /// service.
        /// </summary>
        string _numContenedor;
        string _contenedor;
        string _agentName;
        string _paquete;
        string _terminal;
        string _asociada;
        string _categoria;
        string _fechaSalida;
        string _recintoTIT;
        /// <summary>
        /// HayRegistros tells found from not-found; Consultado says whether a result should be
        /// shown at all.
        /// </summary>
        bool _hayRegistros;
        bool _showActivityIndicator;
        bool _consultado;
        #endregion Declaraciones

        #region Constructor
        public AduanaContenedorViewModel()
        {
        }
        #endregion Constructor

        #region Propiedades

        public string NumContenedor
        {
            get
            {
                return _numContenedor;
            }
            set
            {
                if (_numContenedor != value)
                {
                    _numContenedor = value;
                    OnPropertyChanged("NumContenedor");
                    // IsConsultarEnabled is derived from this text, so its change is raised here
                    // too.
                    OnPropertyChanged("IsConsultarEnabled");                    
                }
            }
        }

        public bool IsNumContenedorEnabled
        {
            get
            {
                return !ShowActivityIndicator;
            }
        }
        
        /// <summary>
        /// ConsultarCommand is given no can-execute predicate, so the rule lives here: a non-empty
        /// number and no pending query. A number made only of spaces still counts as non-empty.
        /// </summary>
        public bool IsConsultarEnabled
        {
            get
            {
                return !string.IsNullOrEmpty(NumContenedor) && !ShowActivityIndicator;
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
                    OnPropertyChanged("IsNumContenedorEnabled");
                    // Both computed enabled flags depend on the busy flag and are refreshed with
                    // it.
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


        public string Contenedor
        {
            get
            {
                return _contenedor;
            }
            set
            {
                if (_contenedor != value)
                {
                    _contenedor = value;
                    OnPropertyChanged("Contenedor");
                }
            }
        }

        public string AgentName
        {
            get
            {
                return _agentName;
            }
            set
            {
                if (_agentName != value)
                {
                    _agentName = value;
                    OnPropertyChanged("AgentName");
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

        public string Paquete
        {
            get
            {
                return _paquete;
            }
            set
            {
                if (_paquete != value)
                {
                    _paquete = value;
                    OnPropertyChanged("Paquete");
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

        public string Categoria
        {
            get
            {
                return _categoria;
            }
            set
            {
                if (_categoria != value)
                {
                    _categoria = value;
                    OnPropertyChanged("Categoria");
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


        public string RecintoTIT
        {
            get
            {
                return _recintoTIT;
            }
            set
            {
                if (_recintoTIT != value)
                {
                    _recintoTIT = value;
                    OnPropertyChanged("RecintoTIT");
                }
            }
        }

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
                    // NoHayRegistros is derived, so its change is raised here.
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
                            // Turned on before the request so the entry and button are disabled
                            // during the await.
                            ShowActivityIndicator = true;

                            

                            ConsultasWebService consultasWebService = new ConsultasWebService();
                            // Trimming and upper-casing make " abcu1234 " and "ABCU1234" query the
                            // same container.
                            ResponseClient respuesta = await consultasWebService.GetAduanaContenedor(NumContenedor.Trim().ToUpper()) ;


                            // Only a trimmed Mensaje equal to "Ok" (case-sensitive) counts as
                            // success; any other text is shown as the error.
                            if (respuesta.Mensaje.Trim().Equals("Ok"))
                            {
                                ResultadoContenedor datos = respuesta.Response as ResultadoContenedor;

                                // An empty CONTENEDOR marks a not-found result. The display fields
                                // are then left untouched and only HayRegistros goes false.
                                if (!string.IsNullOrEmpty(datos.CONTENEDOR))
                                {
                                    Contenedor = datos.CONTENEDOR;
                                    AgentName = datos.AGENT_NAME;
                                    Paquete = datos.PAQUETE;
                                    Terminal = datos.TERMINAL;
                                    // The service's CATEGORY and TIME_OUT values feed Categoria
                                    // and FechaSalida. All values are copied as text with no
                                    // conversion.
                                    Categoria = datos.CATEGORY;
                                    FechaSalida = datos.TIME_OUT;
                                    RecintoTIT = datos.RECINTO_TIT;
                                    Asociada = datos.ASOCIADA;
                                    HayRegistros = true;
                                }
                                else
                                    HayRegistros = false;
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", respuesta.Mensaje.Trim(), "Ok");
                                ShowActivityIndicator = false;
                                // Returning here skips setting Consultado, so a failed call does
                                // not reveal the result area.
                                return;
                            }


                            ShowActivityIndicator = false;
                            // Set after the indicator is cleared, for found and not-found outcomes
                            // alike.
                            Consultado = true;
                        }
                        catch(Exception ex)
                        {
                            // Catches, among others, a null NumContenedor or a Response that is
                            // not a ResultadoContenedor, since the as cast then yields null.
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
                // Clears the number, all eight result texts and Consultado. HayRegistros keeps its
                // last value.
                return _aceptarCommand ??
                    (_aceptarCommand = new Command(() =>
                    {
                        NumContenedor = "";
                        Consultado = false;
                        Contenedor = "";
                        AgentName = "";
                        Paquete = "";
                        Terminal = "";
                        Categoria = "";
                        Asociada = "";
                        FechaSalida = "";
                        RecintoTIT = "";
                        
                    }));

            }
        }


        #endregion Comandos

        #region Métodos
        /// <summary>
        /// Resets only Consultado, leaving the last query's values in place.
        /// </summary>
        public void Inicializar()
        {
            Consultado = false;
        }


        public override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        #endregion Métodos
    }
}
