/*
 * The system parameters screen. Inicializar loads the appointment parameters with
 * GetParametrosSistema and raises every bound value from them; the properties read and write the
 * loaded ParametrosSistemaNombramientos, converting the numeric editors' doubles to the model's
 * types. The Permiso flags say which values the user may edit. SaveCommand posts the parameters
 * with PostParametrosSistema and shows the service's answer text, or its error.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Services;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class ParametrosSistemaViewModel : ContentViewModel
    {
        #region Declaraciones
        /// <summary>
        /// Starts as an empty instance so the bindings read its default values before Inicializar
        /// runs. Inicializar swaps in the loaded object, and SaveCommand posts whichever instance
        /// is held at that moment, together with every edit the setters made to it.
        /// </summary>
        ParametrosSistemaNombramientos _parametros = new ParametrosSistemaNombramientos();
        bool _showActivityIndicator;
        ICommand _saveCommand;
        #endregion Declaraciones

        #region Propiedades

        /// <summary>
        /// The numeric editors bind doubles, so the getter widens the byte field and the setter
        /// narrows the value back. The change check compares the narrowed value, so moving from 8.2
        /// to 8.7 stores nothing and raises nothing.
        /// </summary>
        public double HorasDescanso
        {
            get
            {
                // Widening a byte to double is exact, so whole numbers loaded from the service
                // reach the editor unchanged.
                return _parametros.Par_Horas_De_Descanso;
            }
            set
            {
                if (_parametros.Par_Horas_De_Descanso != (byte)value)
                {
                    // The cast drops the fraction rather than rounding, so a value of 7.9 is
                    // stored, and read back, as 7.
                    _parametros.Par_Horas_De_Descanso = (byte)value;
                    // The name passed must match the property name exactly, or the binding misses
                    // the change.
                    OnPropertyChanged("HorasDescanso");
                }
            }
        }

        /// <summary>
        /// A fixed lower bound for the rest-hours editor; it never changes, so it has no setter and
        /// no change notification.
        /// </summary>
        public double HorasDescansoValorMinimo
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// This is the same double round trip as the byte-backed values, but narrowed to int, so
        /// 30.6 is stored as 30.
        /// </summary>
        public double MaxDiasRequisiciones
        {
            get
            {
                return _parametros.Max_Dias_Captura_Requisiciones;
            }
            set
            {
                if (_parametros.Max_Dias_Captura_Requisiciones != (int)value)
                {
                    _parametros.Max_Dias_Captura_Requisiciones = (int)value;
                    OnPropertyChanged("MaxDiasRequisiciones");
                }
            }
        }

        public double MaxTurnos
        {
            get
            {
                return _parametros.Max_Turnos;
            }
            set
            {
                if (_parametros.Max_Turnos != (byte)value)
                {
                    _parametros.Max_Turnos = (byte)value;
                    OnPropertyChanged("MaxTurnos");
                }
            }
        }

        public double MaxTurnosDiurnos
        {
            get
            {
                return _parametros.Max_Turnos_Diurnos_Continuos;
            }
            set
            {
                if (_parametros.Max_Turnos_Diurnos_Continuos != (byte)value)
                {
                    _parametros.Max_Turnos_Diurnos_Continuos = (byte)value;
                    OnPropertyChanged("MaxTurnosDiurnos");
                }
            }
        }

        public double MaxTurnosMixtos
        {
            get
            {
                return _parametros.Max_Turnos_Mixto_Continuos;
            }
            set
            {
                if (_parametros.Max_Turnos_Mixto_Continuos != (byte)value)
                {
                    _parametros.Max_Turnos_Mixto_Continuos = (byte)value;
                    OnPropertyChanged("MaxTurnosMixtos");
                }
            }
        }

        public double MaxTurnosNocturnos
        {
            get
            {
                return _parametros.Max_Turnos_Nocturnos;
            }
            set
            {
                if (_parametros.Max_Turnos_Nocturnos != (byte)value)
                {
                    _parametros.Max_Turnos_Nocturnos = (byte)value;
                    OnPropertyChanged("MaxTurnosNocturnos");
                }
            }
        }

        public double MaxDiasFestivosContinuos
        {
            get
            {
                return _parametros.Max_Festivos_Continuos;
            }
            set
            {
                if (_parametros.Max_Festivos_Continuos != (byte)value)
                {
                    _parametros.Max_Festivos_Continuos = (byte)value;
                    OnPropertyChanged("MaxDiasFestivosContinuos");
                }
            }
        }

        /// <summary>
        /// Reads and writes Par_Promedio_Hrs, with the same byte narrowing as the other counts.
        /// </summary>
        public double HrsExcObjetivo
        {
            get
            {
                return _parametros.Par_Promedio_Hrs;
            }
            set
            {
                if (_parametros.Par_Promedio_Hrs != (byte)value)
                {
                    _parametros.Par_Promedio_Hrs = (byte)value;
                    OnPropertyChanged("HrsExcObjetivo");
                }
            }
        }

        public double DiasMaxReingresoHab
        {
            get
            {
                return _parametros.Dias_Max_Reingreso_Hab;
            }
            set
            {
                if (_parametros.Dias_Max_Reingreso_Hab != (byte)value)
                {
                    _parametros.Dias_Max_Reingreso_Hab = (byte)value;
                    OnPropertyChanged("DiasMaxReingresoHab");
                }
            }
        }

        /// <summary>
        /// A plain bool, so it needs none of the numeric conversions.
        /// </summary>
        public bool PermiteLiberarTodosTurnos
        {
            get
            {
                return _parametros.Liberar_Todos_Los_Turnos;
            }
            set
            {
                if (_parametros.Liberar_Todos_Los_Turnos != value)
                {
                    _parametros.Liberar_Todos_Los_Turnos = value;
                    OnPropertyChanged("PermiteLiberarTodosTurnos");
                }
            }
        }

        /// <summary>
        /// The three Permiso values have no setter; only Inicializar raises their change, after it
        /// swaps in the loaded parameters.
        /// </summary>
        public bool PermisoEditar
        {
            get
            {
                return _parametros.Permiso_Editar;
            }
        }

        public bool PermisoEditarCapturaRequis
        {
            get
            {
                return _parametros.Permiso_Editar_Captura_Requis;
            }
        }

        public bool PermisoEditarLiberarTurnos
        {
            get
            {
                return _parametros.Permiso_Editar_Libera_Turnos;
            }
        }

        /// <summary>
        /// Inicializar and SaveCommand turn this on before their service call and off on both the
        /// success path and the error path.
        /// </summary>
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
                }
            }
        }

        #endregion Propiedades

        #region Comandos

        public ICommand SaveCommand
        {
            get
            {
                // Built once on first read and cached, so the view always binds the same Command.
                // The lambda is async void, so an exception escaping it would reach no caller; the
                // catch below turns it into an alert instead.
                return _saveCommand ??
                    (_saveCommand = new Command(async () =>
                    {
                        try
                        {
                            ShowActivityIndicator = true;

                            ConsultasWebService consultasWebService = new ConsultasWebService();
                            // Sends the held _parametros as it stands, including the Permiso
                            // values that were loaded with it.
                            ResponseClient respuesta = await consultasWebService.PostParametrosSistema(_parametros);

                            // An Ok answer carries the text to show; any other Mensaje is the error.
                            string mensaje = respuesta.Mensaje.Trim().Equals("Ok") ? Convert.ToString(respuesta.Response) : respuesta.Mensaje.Trim();
                            // The alert is awaited, so the activity indicator stays on until the
                            // user dismisses it.
                            await Application.Current.MainPage.DisplayAlert("Parámetros del sistema", mensaje, "Ok");

                            ShowActivityIndicator = false;
                        }
                        catch (Exception e)
                        {
                            // This also catches a null Mensaje, whose Trim throws, and shows that
                            // exception's message.
                            await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                            ShowActivityIndicator = false;
                        }
                    }));
            }
        }

        #endregion Comandos

        #region Métodos

        public async Task Inicializar()
        {
            // Footer and title are set before the try, so they change even when the load fails.
            Singleton.ChangeFooterText("");
            Singleton.ChangeCurrentViewTitle("Parámetros del sistema");
            try
            {
                ShowActivityIndicator = true;

                ConsultasWebService consultasWebService = new ConsultasWebService();
                ResponseClient respuesta = await consultasWebService.GetParametrosSistema();

                // The match is exact and case-sensitive after trimming: " Ok " passes, "OK" does
                // not.
                if (respuesta.Mensaje.Trim().Equals("Ok"))
                {
                    // The cast throws if Response is not this type, and the catch below reports
                    // it; the previous parameters then stay in place.
                    _parametros = (ParametrosSistemaNombramientos)respuesta.Response;

                    // Every bound value comes from the new parameters, so each one is raised.
                    OnPropertyChanged("HorasDescanso");
                    OnPropertyChanged("MaxDiasRequisiciones");
                    OnPropertyChanged("MaxTurnos");
                    OnPropertyChanged("MaxTurnosDiurnos");
                    OnPropertyChanged("MaxTurnosMixtos");
                    OnPropertyChanged("MaxTurnosNocturnos");
                    OnPropertyChanged("MaxDiasFestivosContinuos");
                    OnPropertyChanged("HrsExcObjetivo");
                    OnPropertyChanged("DiasMaxReingresoHab");
                    OnPropertyChanged("PermiteLiberarTodosTurnos");
                    OnPropertyChanged("PermisoEditar");
                    OnPropertyChanged("PermisoEditarCapturaRequis");
                    OnPropertyChanged("PermisoEditarLiberarTurnos");
                }
                else
                {
                    // A non-Ok answer leaves the parameters and every bound value as they were and
                    // shows Mensaje as the error text.
                    await Application.Current.MainPage.DisplayAlert("Ocurrio un error", respuesta.Mensaje.Trim(), "Ok");
                }

                // This line is also reached after the error alert, so the indicator turns off only
                // once that alert is closed.
                ShowActivityIndicator = false;
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                // The indicator is reset here too, because the matching line in the try was
                // skipped.
                ShowActivityIndicator = false;
            }
        }

        #endregion Métodos
    }
}
