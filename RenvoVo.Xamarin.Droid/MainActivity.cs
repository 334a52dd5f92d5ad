/*
 * Hosts the Xamarin.Forms app in an Android activity and routes notification taps into the main
 * menu's view model. OnCreate sets up Forms, Essentials and the current-activity plugin, checks
 * for Play Services, and then reads the launch intent. OnNewIntent does the same reading for
 * intents sent to the running instance. ReadNotificationFromIntent parses the extras and passes
 * them to MainMenuVM.Inicializar. It then either clears the shade or confirms the read. OnStart
 * asks for notification permission, and OnRequestPermissionsResult forwards the answer to the
 * permission libraries.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Service.Notification;
using Android.Widget;
using RenvoVo.Xamarin.Services;
using RenvoVo.Xamarin.View;
using RenvoVo.Xamarin.ViewModel;
using Plugin.CurrentActivity;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;
using Platform = Xamarin.Essentials.Platform;

namespace RenvoVo.Xamarin.Droid
{
    /// <summary>
    /// With SingleTop, a notification tap while this activity is on top arrives through OnNewIntent
    /// instead of creating a second instance. Size and orientation changes do not recreate it.
    /// </summary>
    [Activity(Label = "RenvoVo.Xamarin", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, LaunchMode = LaunchMode.SingleTop)]


    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These layouts must be assigned before base.OnCreate so the Forms activity can
            // inflate them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            global::Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Window.SetSoftInputMode(Android.Views.SoftInput.AdjustPan);
            AndroidBug5497WorkaroundForXamarinAndroid.assistActivity(this);
            LoadApplication(new App());
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            CheckForGoogleServices();
            // Runs after LoadApplication so that Application.Current.MainPage already exists when
            // a cold start comes from a notification.
            ReadNotificationFromIntent(Intent);
        }

        protected override void OnStart()
        {
            base.OnStart();

            var permissions = new[] { Manifest.Permission.PostNotifications };

            // PostNotifications is a runtime permission only from API 33. The answer to request
            // code 0 arrives in OnRequestPermissionsResult.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                if (CheckSelfPermission(Manifest.Permission.PostNotifications) != Permission.Granted)
                {
                    RequestPermissions(permissions, 0);
                }
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            ReadNotificationFromIntent(intent);
        }

        private void ReadNotificationFromIntent(Intent intent)
        {
            if (intent?.Extras != null)
            {
                // Only intents that carry IdMensaje are treated as notifications. The other keys
                // are optional.
                if (intent.Extras.ContainsKey("IdMensaje"))
                {
                    // These defaults stand when a key is absent. For example, a missing or empty
                    // MovID leaves IdMovimiento at 0.
                    decimal IdMensaje = 0;
                    string TipoNotificacion = "";
                    int? Num_Empleado = 0;
                    int? IdMovimiento = 0;

                    if (intent.Extras.ContainsKey("IdMensaje")) { IdMensaje = Convert.ToInt32(intent.Extras.GetString("IdMensaje")); }
                    if (intent.Extras.ContainsKey("TipoNotificacion")) { TipoNotificacion = intent.Extras.GetString("TipoNotificacion"); }
                    if (intent.Extras.ContainsKey("NumEmpleado")) { Num_Empleado = Convert.ToInt32(intent.Extras.GetString("NumEmpleado")); }
                    if (intent.Extras.ContainsKey("MovID") && !string.IsNullOrEmpty(intent.Extras.GetString("MovID"))) { IdMovimiento = Convert.ToInt32(intent.Extras.GetString("MovID")); }

                    // Each cast is guarded, so if the root page is not a MainMenuView bound to a
                    // MainMenuVM, no navigation happens. The cancellation below still runs.
                    var navigationPage = global::Xamarin.Forms.Application.Current.MainPage as global::Xamarin.Forms.NavigationPage;
                    var view = navigationPage?.RootPage as MainMenuView;
                    var viewModel = view?.BindingContext as MainMenuVM;
                    viewModel?.Inicializar("Notificacion", IdMensaje, TipoNotificacion, Num_Empleado, IdMovimiento);

                    NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
                    StatusBarNotification[] notificationsToCancel = notificationManager.GetActiveNotifications();

                    // When any notification is still showing, all of them are cleared. The read is
                    // confirmed to the server only when none are active.
                    if (notificationsToCancel.Length != 0)
                    {
                        notificationManager.CancelAll();
                    }
                    else
                    {
                        // NumEmpleado is 0 when the extra was absent.
                        this.ConfirmLecturaNotificacion(Num_Empleado.GetValueOrDefault(), IdMensaje);
                    }
                }
            }
        }

        /// <summary>
        /// Waits one second and posts the confirmation only if the Forms application Properties
        /// contain NumEmpleado. The employee number sent is the one from the intent, not the stored
        /// one.
        /// </summary>
        async Task ConfirmLecturaNotificacion(int Num_Empleado, decimal IDNotification)
        {
            Thread.Sleep(1000);
            if (global::Xamarin.Forms.Application.Current.Properties.ContainsKey("NumEmpleado"))
            {
                var webserviceConsultas = new ConsultasWebService();
                ResponseClient confirmResponse = await webserviceConsultas.PostLecturaNotificacion(Num_Empleado, IDNotification);
                confirmResponse.Mensaje.Trim().Equals("Ok");
            }
        }

        /// <summary>
        /// Returns true only for ConnectionResult.Success. Otherwise it shows a long toast and
        /// returns false. The toast carries the library's error text for errors the user can
        /// resolve, and a fixed message for other errors.
        /// </summary>
        public bool CheckForGoogleServices()
        {
            int status = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);

            if (status != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(status))
                {
                    Toast.MakeText(this, GoogleApiAvailability.Instance.GetErrorString(status), ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(this, "This device does not support Google Play Services", ToastLength.Long).Show();
                }

                return false;
            }

            return true;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials, Plugin.Permissions and Permissions_Android must all see the result, or
            // their pending permission requests never complete.
            global::Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Permissions_Android.OnRequestPermissionsResult(permissions);
            // The base implementation is called after the libraries have received the result.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

}
