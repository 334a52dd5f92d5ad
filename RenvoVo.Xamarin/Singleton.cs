/*
 * Helpers shared by the screens: the main menu's footer, title and unread badge, going back to the
 * menu, closing a modal page, and the employee's notifications with their read confirmation.
 */
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Services;
using RenvoVo.Xamarin.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenvoVo.Xamarin
{
    public static class Singleton
    {
        public static MainMenuVM Menu { get; set; }

        public static ObservableCollection<MensajeNotificacion> Notificaciones { get; set; } = new ObservableCollection<MensajeNotificacion>();

        public static Task LoadMenu() => Menu.Inicializar("", 0);

        public static void ChangeFooterText(string text) => Menu.FooterText = text;

        public static void ChangeCurrentViewTitle(string title) => Menu.CurrentViewTitle = title;

        public static void BackToMenu() => Menu.BackToMainMenu();

        public static void PopNavigationModal() => Application.Current.MainPage.Navigation.PopModalAsync();

        public static void HayNotificacionesSinLeer(bool sinLeer, string texto)
        {
            Menu.NotificacionesSinLeer = sinLeer;
            Menu.NotificacionesSinLeerString = texto;
        }

        /// <summary>Reloads the employee's notifications and sets the unread badge from them.</summary>
        public static async Task LoadNotificaciones()
        {
            if (!Application.Current.Properties.ContainsKey("NumEmpleado")) return;
            int numEmpleado = int.Parse(Application.Current.Properties["NumEmpleado"].ToString());
            var response = await new ConsultasWebService().GetNotificaciones(numEmpleado);
            if (response.Mensaje != "Ok") return;
            Notificaciones = new ObservableCollection<MensajeNotificacion>(response.Response as List<MensajeNotificacion>);
            int sinLeer = Notificaciones.Count(a => !a.Visto);
            HayNotificacionesSinLeer(sinLeer > 0, sinLeer > 0 ? string.Format("{0} SIN LEER", sinLeer) : string.Empty);
        }

        /// <summary>True when the server recorded the notification as read.</summary>
        public static async Task<bool> ConfirmLecturaNotificacion(int numEmpleado, decimal idMensaje)
        {
            var response = await new ConsultasWebService().PostLecturaNotificacion(numEmpleado, idMensaje);
            return response.Mensaje.Trim() == "Ok";
        }
    }
}
