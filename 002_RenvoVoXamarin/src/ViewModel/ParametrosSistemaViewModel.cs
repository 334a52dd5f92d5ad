/*
 * The system parameters screen: loads the appointment parameters from the service, lets the user
 * edit the ones their permissions allow, and saves them back.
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
        ParametrosSistemaNombramientos _parametros = new ParametrosSistemaNombramientos();
        bool _showActivityIndicator;
        ICommand _saveCommand;

        public double HorasDescanso { get => _parametros.Par_Horas_De_Descanso; set => _parametros.Par_Horas_De_Descanso = (byte)value; }
        public double HorasDescansoValorMinimo => 0;
        public double MaxDiasRequisiciones { get => _parametros.Max_Dias_Captura_Requisiciones; set => _parametros.Max_Dias_Captura_Requisiciones = (int)value; }
        public double MaxTurnos { get => _parametros.Max_Turnos; set => _parametros.Max_Turnos = (byte)value; }
        public double MaxTurnosDiurnos { get => _parametros.Max_Turnos_Diurnos_Continuos; set => _parametros.Max_Turnos_Diurnos_Continuos = (byte)value; }
        public double MaxTurnosMixtos { get => _parametros.Max_Turnos_Mixto_Continuos; set => _parametros.Max_Turnos_Mixto_Continuos = (byte)value; }
        public double MaxTurnosNocturnos { get => _parametros.Max_Turnos_Nocturnos; set => _parametros.Max_Turnos_Nocturnos = (byte)value; }
        public double MaxDiasFestivosContinuos { get => _parametros.Max_Festivos_Continuos; set => _parametros.Max_Festivos_Continuos = (byte)value; }
        public double HrsExcObjetivo { get => _parametros.Par_Promedio_Hrs; set => _parametros.Par_Promedio_Hrs = (byte)value; }
        public double DiasMaxReingresoHab { get => _parametros.Dias_Max_Reingreso_Hab; set => _parametros.Dias_Max_Reingreso_Hab = (byte)value; }
        public bool PermiteLiberarTodosTurnos { get => _parametros.Liberar_Todos_Los_Turnos; set => _parametros.Liberar_Todos_Los_Turnos = value; }
        public bool PermisoEditar => _parametros.Permiso_Editar;
        public bool PermisoEditarCapturaRequis => _parametros.Permiso_Editar_Captura_Requis;
        public bool PermisoEditarLiberarTurnos => _parametros.Permiso_Editar_Libera_Turnos;

        public bool ShowActivityIndicator
        {
            get => _showActivityIndicator;
            set { _showActivityIndicator = value; OnPropertyChanged(); }
        }

        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new Command(async () => await Guardar()));

        public async Task Inicializar()
        {
            Singleton.ChangeFooterText("");
            Singleton.ChangeCurrentViewTitle("Parámetros del sistema");
            try
            {
                ShowActivityIndicator = true;
                var response = await new ConsultasWebService().GetParametrosSistema();
                if (response.Mensaje.Trim() == "Ok")
                {
                    _parametros = (ParametrosSistemaNombramientos)response.Response;
                    // Every bound value comes from the new parameters, so all bindings refresh.
                    OnPropertyChanged(string.Empty);
                }
                else
                    await Application.Current.MainPage.DisplayAlert("Ocurrio un error", response.Mensaje.Trim(), "Ok");
            }
            finally
            {
                ShowActivityIndicator = false;
            }
        }

        private async Task Guardar()
        {
            try
            {
                ShowActivityIndicator = true;
                var response = await new ConsultasWebService().PostParametrosSistema(_parametros);
                var mensaje = response.Mensaje.Trim() == "Ok" ? Convert.ToString(response.Response) : response.Mensaje.Trim();
                await Application.Current.MainPage.DisplayAlert("Parámetros del sistema", mensaje, "Ok");
            }
            finally
            {
                ShowActivityIndicator = false;
            }
        }
    }
}
