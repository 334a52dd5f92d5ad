/*
 * Handles Firebase Cloud Messaging events on Android. A new registration token triggers
 * re-activation with the backend through ConsultasWebService. That happens only once the app's
 * stored Properties hold NIP, AccessKey and a positive NumEmpleado. A data message is shown as a
 * local notification, acknowledged to the backend and then recorded as unread through Singleton.
 */
using System.Collections.Generic;
using Android.App;
using Android.Util;
using Firebase.Messaging;
using RenvoVo.Xamarin.Droid.Services;
using RenvoVo.Xamarin.Services;
using Xamarin.Forms;
using System;

namespace RenvoVo.Xamarin.Droid
{
    /// <summary>
    /// The MESSAGING_EVENT filter lets Firebase, which runs inside the app, deliver messages and
    /// token changes to this service; it is not exported, so no other app can send it those intents.
    /// </summary>
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseNotificationService : FirebaseMessagingService
    {
        private const string TAG = "FirebaseNotificationService";
        // One notification manager per service instance, reused for every message that instance
        // handles.
        AndroidNotificationManager androidNotificationManager = new AndroidNotificationManager();

        // Firebase calls this when the token changes; the registration task is started but not
        // awaited, so this method returns before the server replies.
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            Log.Debug(TAG, "Refreshed token: " + token);
            this.SendRegistrationToServer(token);
        }

        //Controlador cuando recibe la notificacion en dispositivo
        public override void OnMessageReceived(RemoteMessage message)
        {
            var data = message.Data;
            if (data != null)
            {
                // The payload must carry Title and Body entries; the message id and the full data
                // dictionary are handed on with them.
                androidNotificationManager.ScheduleNotification(data["Title"], data["Body"], message.MessageId, data);
                ConfirmNotificacionRecibida(data);
                // Passing true with NUEVO marks that unread notifications exist.
                Singleton.HayNotificacionesSinLeer(true, "NUEVO");
            }
        }

        private async System.Threading.Tasks.Task SendRegistrationToServer(string token)
        {
            if (global::Xamarin.Forms.Application.Current.Properties.ContainsKey("NIP") &&
               global::Xamarin.Forms.Application.Current.Properties.ContainsKey("AccessKey") &&
               global::Xamarin.Forms.Application.Current.Properties.ContainsKey("NumEmpleado"))
            {
                ConsultasWebService consultasWebService = new ConsultasWebService();
                int NIP = int.Parse(global::Xamarin.Forms.Application.Current.Properties["NIP"].ToString());
                string AccessKey = global::Xamarin.Forms.Application.Current.Properties["AccessKey"].ToString();
                int NumEmpleado = int.Parse(global::Xamarin.Forms.Application.Current.Properties["NumEmpleado"].ToString());
                // An employee number of 0 or less skips activation entirely.
                if (NumEmpleado > 0)
                {
                    ResponseClient responseClient = await consultasWebService.Activar(NIP, AccessKey);
                    // Any reply other than Ok, after trimming, is shown as an alert whose text is
                    // the server's message.
                    if (!responseClient.Mensaje.Trim().Equals("Ok"))
                    {
                        // Firebase calls the service off the main thread, so the alert is shown on it.
                        await Device.InvokeOnMainThreadAsync(() => global::Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Ocurrio un error al registrar un nuevo token", responseClient.Mensaje.Trim(), "Ok"));
                    }
                }
            }
        }

        // Posts the receipt acknowledgement; a missing key leaves its value at 0. A payload with
        // IdMensaje 15 and NumEmpleado 42 posts (42, 15), and one with neither key posts (0, 0).
        private async System.Threading.Tasks.Task ConfirmNotificacionRecibida(IDictionary<string, string> data)
        {
            System.Threading.Thread.Sleep(1000); //Hace un delay de 1 segundo antes de hacer la petición
            decimal IdMensaje = 0;
            int? NIP = 0;          
            if (data.ContainsKey("IdMensaje"))
            {
                IdMensaje = Convert.ToInt32(data["IdMensaje"]);
            }
            if (data.ContainsKey("NumEmpleado"))
            {
                NIP = Convert.ToInt32(data["NumEmpleado"]);
            }

            ConsultasWebService consultasWebService = new ConsultasWebService();
            await consultasWebService.PostNotificacionRecibida((int)NIP, IdMensaje);
        }
    }
}
