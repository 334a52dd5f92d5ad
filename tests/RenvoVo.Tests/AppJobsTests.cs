/*
 * Drives the real app through the shared AppFixture. Each test opens a menu screen with app.Open,
 * sets view-model properties as a user would type them, and runs commands with app.Execute so they
 * run on the headless main loop. It then checks the view model, the alerts gathered by app.Alerts,
 * or what the stub API stored, read with app.ApiResponse. Every test uses the one signed-in app
 * and one API process, so server changes such as a registered loan or saved settings carry over to
 * the other tests. A test that signs the app out must sign it back in.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Firebase.Messaging;
using Plugin.FirebasePushNotification;
using RenvoVo.Models;
using RenvoVo.Xamarin;
using RenvoVo.Xamarin.Droid;
using RenvoVo.Xamarin.Interfaces;
using RenvoVo.Xamarin.View;
using RenvoVo.Xamarin.ViewModel;
using Xamarin.Forms;
using Xunit;

namespace RenvoVo.Tests
{
    /// <summary>One test a menu job, run through MainActivity against the stub API as employee 1001.</summary>
    [Collection("app")]
    public class AppJobsTests
    {
        /// <summary>
        /// The AppFixture that xUnit passes in; every class in collection "app" gets this same
        /// instance.
        /// </summary>
        readonly AppFixture app;
        /// <summary>
        /// Read anew on each use, so it always gives the menu view model that the fixture's sign-in
        /// filled.
        /// </summary>
        static MainMenuVM Menu => Singleton.Menu;

        public AppJobsTests(AppFixture app) => this.app = app;

        /// <summary>
        /// Passes only if the fixture's sign-in worked. The name, the four visibility flags and the
        /// two notices come from the stub API's data for employee 1001.
        /// </summary>
        [Fact]
        public void ActivationShowsTheEmployeesMenu()
        {
            Assert.Equal("Ana María López", Menu.Nombre_Empleado);
            Assert.True(Menu.PerfilVisible && Menu.NombramientosVisible && Menu.EventosVisible && Menu.ConfiguracionReglasVisible);
            Assert.Equal(2, Menu.SourceAvisos.Count);
        }

        /// <summary>
        /// Uses a fresh AccesarViewModel, not the one on screen. NIP 5678 does not match the key,
        /// so the refusal alert must appear and no "NIP" key may be left in
        /// Application.Current.Properties.
        /// </summary>
        [Fact]
        public void ActivationWithAnotherEmployeesNipIsRefusedAndStoresNothing()
        {
            var properties = global::Xamarin.Forms.Application.Current.Properties;
            var acceso = new AccesarViewModel { LlaveAcceso = "RV-ANA-2026", NIP = "5678" };
            app.Execute(acceso.AccesarCommand);
            Assert.Contains("No es posible accesar: El NIP no corresponde a la llave de activación.", app.Alerts());
            Assert.False(properties.ContainsKey("NIP"));

            acceso.NIP = "1234"; // signs the shared app back in for the other tests
            app.Execute(acceso.AccesarCommand);
            // These are the same two commands the fixture runs. The NumEmpleado check confirms the
            // shared app is signed in as 1001 again.
            app.Execute(acceso.OkCommand);
            Assert.Equal("1001", properties["NumEmpleado"]);
        }

        /// <summary>
        /// Has no assertions; it passes if setting and then clearing a plain ContentViewModel on
        /// each screen throws nothing.
        /// </summary>
        [Fact]
        public void ScreensTakeAClearedViewModel()
        {
            foreach (var view in new BindableObject[] { new AccesarView(), new NotificacionesView(), new ParametrosRequiView(), new AduanaContenedorView(),
                new HomeView(), new MainMenuView(), new PerfilView(), new PrestamosView(), new ConsultaTurnosView() })
            {
                view.BindingContext = new ContentViewModel();
                view.BindingContext = null; // the screen is detached or rebound
            }
        }

        [Fact]
        public void NombramientoQueryShowsTheNextShift()
        {
            var vm = app.Open<ConsultaNombramientoViewModel>(Menu.NombramientoCommand);
            vm.Nip = "1234";
            // Nip must be set before ConsultarCommand runs; the expected name and date come from
            // the stub data.
            app.Execute(vm.ConsultarCommand);
            Assert.True(vm.Consultado);
            Assert.Equal("Ana María López", vm.Nombre);
            // Contains lets FechaNombrado carry other text around the date.
            Assert.Contains("26/12/2026", vm.FechaNombrado);
        }

        [Fact]
        public void TurnosQueryListsThePeriodsShifts()
        {
            var vm = app.Open<ConsultaTurnosViewModel>(Menu.TurnosCommand);
            vm.Nip = "1234";
            app.Execute(vm.ConsultarCommand);
            Assert.Equal(2, vm.SourceTurnos.Count);
        }

        /// <summary>
        /// Each step depends on the one before: register, download the form, mail it, then try to
        /// register again.
        /// </summary>
        [Fact]
        public void LoanIsRegisteredOnceDownloadedAndMailed()
        {
            var vm = app.Open<PrestamosViewModel>(Menu.PrestamoCommand);
            vm.Nip = "1234";
            app.Execute(vm.RegistrarCommand);
            // accept: true presses the confirmation's accept button. The registration then runs in
            // the Pump inside Alerts, so RespuestaConsulta is filled when the next line reads it.
            Assert.Contains("Registrar Solicitud: ¿Deseas registrar una SOLICITUD DE PRESTAMO?", app.Alerts(accept: true));
            Assert.Equal("Solicitud registrada con folio PR-0001.", vm.RespuestaConsulta);
            Assert.True(vm.FormatoVisible);

            // Console output is captured because the headless viewer reports an opened file as
            // "[viewer] opened <path>". The original writer is put back before the asserts, so a
            // failed assert does not leave output redirected.
            var console = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetOut(output);
            app.Execute(vm.DescargarFormatoCommand);
            app.Activity.AnswerPermissionRequest(true); // the download waits for the answer
            // Answering the permission request only releases the download; this Pump lets it
            // finish.
            app.Pump();
            System.Console.SetOut(console);
            // No alert shown here means the download raised no error.
            Assert.Empty(app.Alerts());
            var pdf = Path.Combine(DependencyService.Get<IDevice>().GetDownloadPath(), "solicitud_prestamo.pdf");
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            Assert.Contains($"[viewer] opened {pdf}", output.ToString());

            // EnviarFormatoCommand comes before Correo is set; only EnviarEmailCommand uses the
            // address.
            app.Execute(vm.EnviarFormatoCommand);
            vm.Correo = "ana@example.com";
            app.Execute(vm.EnviarEmailCommand);
            Assert.Contains("Enviar Documento: Listo.", app.Alerts());

            // A second request from the same employee is refused, and the form is hidden again.
            app.Execute(vm.RegistrarCommand);
            app.Alerts(accept: true);
            Assert.StartsWith("Ya tienes una solicitud", vm.RespuestaConsulta);
            Assert.False(vm.FormatoVisible);
        }

        /// <summary>
        /// Checks both outcomes of a container query and then a loose-cargo query by plate.
        /// </summary>
        [Fact]
        public void CustomsLookUpsFindContainerAndLooseCargo()
        {
            var contenedor = app.Open<AduanaContenedorViewModel>(Menu.ContenedoresAduanaCommand);
            contenedor.NumContenedor = "MSCU1234567";
            app.Execute(contenedor.ConsultarCommand);
            Assert.True(contenedor.HayRegistros);
            Assert.Equal("Terminal 2", contenedor.Terminal);

            contenedor.NumContenedor = "XXXX0000000";
            app.Execute(contenedor.ConsultarCommand);
            // An unknown container gives no alert; instead Consultado and NoHayRegistros must both
            // be true, so "not found" shows on the screen itself.
            Assert.Empty(app.Alerts());
            Assert.True(contenedor.Consultado && contenedor.NoHayRegistros);

            var carga = app.Open<AduanaCargaSueltaViewModel>(Menu.CargaSueltaAduanaCommand);
            carga.Placa = "ABC1234";
            app.Execute(carga.ConsultarCommand);
            Assert.Equal("12", carga.Bultos);
        }

        /// <summary>
        /// Each setting is saved and then read back from the screen opened again through app.Open,
        /// which goes back to the main menu first.
        /// </summary>
        [Fact]
        public void EditedSettingsAreSavedAndReadBack()
        {
            var reglas = app.Open<ConfigReglasViewModel>(Menu.ConfiguracionReglasCommand);
            reglas.ReglasAutorizacion[1].EsRestrictiva = true;
            app.Execute(reglas.SaveCommand);
            // The result is ignored; the call only dismisses the save alert so it is not counted
            // by the next Alerts call.
            app.Alerts();
            Assert.True(app.Open<ConfigReglasViewModel>(Menu.ConfiguracionReglasCommand).ReglasAutorizacion[1].EsRestrictiva);

            var habilidades = app.Open<ParametrosHabilidadViewModel>(Menu.ParametrosHabilidadCommand);
            habilidades.ParametrosHabilidades[0].MaxDomingos = 5;
            app.Execute(habilidades.SaveCommand);
            Assert.Contains("Parametros de Habilidades: Se guardaron los cambios.", app.Alerts());
            habilidades = app.Open<ParametrosHabilidadViewModel>(Menu.ParametrosHabilidadCommand);
            Assert.Equal(5, habilidades.ParametrosHabilidades[0].MaxDomingos);
            // Changed together with a NIP that lacks the right, so the save must be refused; only
            // the refusal alert is checked.
            habilidades.ParametrosHabilidades[0].MaxDomingos = 1;
            habilidades.ParametrosHabilidades[0].NIP = "5678"; // an employee with no right to edit them
            app.Execute(habilidades.SaveCommand);
            Assert.Contains("No se guardaron los cambios: No tienes permiso para editar las habilidades.", app.Alerts());

            var sistema = app.Open<ParametrosSistemaViewModel>(Menu.ParametrosSistemaCommand);
            sistema.MaxTurnos = 7;
            app.Execute(sistema.SaveCommand);
            Assert.Contains("Parámetros del sistema: Parámetros guardados.", app.Alerts());
            Assert.Equal(7, app.Open<ParametrosSistemaViewModel>(Menu.ParametrosSistemaCommand).MaxTurnos);
        }

        [Fact]
        public void RequisitionFlagsAreSaved()
        {
            // Requi is set directly rather than through a command, so the next line must Pump to
            // let the requisition's flags load. 9002 is looked up by number, not by position.
            var vm = app.Open<ParametrosRequiViewModel>(Menu.ParametrosRequiCommand);
            vm.Requi = vm.SourceRequis.First(r => r.REQUI == 9002);
            app.Pump();
            Assert.True(vm.IVR);
            vm.IVR = false;
            vm.HrsSalida = "6";
            app.Execute(vm.SaveCommand);
            Assert.Contains("Parametros de Requisiciones: Se guardaron los cambios.", app.Alerts());

            // Reopened and reselected so IVR and HrsSalida come from the saved data.
            vm = app.Open<ParametrosRequiViewModel>(Menu.ParametrosRequiCommand);
            vm.Requi = vm.SourceRequis.First(r => r.REQUI == 9002);
            app.Pump();
            Assert.False(vm.IVR);
            Assert.Equal("6", vm.HrsSalida);
        }

        [Fact]
        public void ProfileShowsTheEmployee()
        {
            var vm = app.Open<PerfilViewModel>(Menu.PerfilCommand);
            for (int i = 0; i < 20 && vm.USUARIO == null; i++) app.Pump(); // this screen shows no busy flag while it loads
            Assert.Equal("1001", vm.USUARIO.Matricula);
            // The NIP shown is the one used at sign-in.
            Assert.Equal("1234", vm.Nip);
        }

        [Fact]
        public void EventSignUpKeepsTheEventsFamilyRule()
        {
            // SelectEventoCommand takes the event as its parameter. ModalidadSelected is chosen
            // from Modalidades only after an event is selected.
            var vm = app.Open<EventosViewModel>(Menu.EventosCommand);
            app.Execute(vm.SelectEventoCommand, vm.SourceEventos[0]);
            vm.ModalidadSelected = vm.Modalidades[0];
            vm.Adultos = "2";
            vm.Ninos = "1";
            app.Execute(vm.InscribirCommand);
            Assert.Contains("Eventos: Inscripción a Posada 2026 registrada.", app.Alerts());

            // The second event refuses the sign-up with only one adult given, so any family count
            // there triggers the rule.
            app.Execute(vm.SelectEventoCommand, vm.SourceEventos[1]);
            vm.ModalidadSelected = vm.Modalidades[0];
            vm.Adultos = "1";
            app.Execute(vm.InscribirCommand);
            Assert.Contains("Eventos: Este evento no admite familiares.", app.Alerts());
        }

        [Fact]
        public void TappedPushIsConfirmedReadAtTheServer()
        {
            // The payload an FCM message would carry. Message 502 is the AVISO_DISP notice that
            // the driver test also uses.
            var data = new Dictionary<string, string> { ["Title"] = "Choferes", ["Body"] = "Indica los días", ["IdMensaje"] = "502", ["NumEmpleado"] = "1001", ["TipoNotificacion"] = "AVISO_DISP" };
            FirebasePushNotificationManager.Deliver(new FirebaseNotificationService(), new RemoteMessage("m502", data));
            var manager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
            // Single fails unless exactly one notification is active.
            manager.Tap(manager.GetActiveNotifications().Single());
            app.Pump();
            var sent = app.ApiResponse("api/notificaciones?empleado=1001");
            // Tapping must mark the message read at the server ("LEI") and show NotificacionesView
            // listing it.
            Assert.Equal("LEI", sent.EnumerateArray().Single(n => n.GetProperty("Id_Mensaje").GetInt32() == 502).GetProperty("Clave_Estatus").GetString());
            var shown = Assert.IsType<RenvoVo.Xamarin.View.NotificacionesView>(Menu.CurrentView);
            Assert.Contains(((NotificacionesViewModel)shown.BindingContext).SourceNotificaciones, n => n.Id_Mensaje == 502);
        }

        [Fact]
        public void DriverChoosesTheDaysAndNightsSheCanDrive()
        {
            var vm = app.Open<NotificacionesViewModel>(Menu.NotificacionCommand);
            var aviso = vm.SourceNotificaciones.First(n => n.Clave_TipoNotificacion == "AVISO_DISP");
            app.Execute(vm.OpenNotificationCommand, aviso);
            // Only visible elements are counted, so hidden switches do not shift the indexes
            // below.
            var switches = Descendants(Menu.CurrentView).OfType<Switch>().ToList();
            // Needs at least two dates, because index 3 is used next.
            Assert.Equal(2 * vm.ListaFechasChofer.Count, switches.Count); // a day and a night switch a date
            switches[0].IsToggled = true; // first date's day
            switches[3].IsToggled = true; // second date's night
            // The last visible button confirms. SendClicked bypasses app.Execute, so Pump must
            // follow.
            Descendants(Menu.CurrentView).OfType<Button>().Last().SendClicked();
            app.Pump();
            // Alerts formats "Title: Message", so this title with an empty message gives the
            // trailing ": ".
            Assert.Contains("Su disponibilidad fue confirmada: ", app.Alerts());
            var stored = app.ApiResponse("api/fechaschofer?empleado=1001&mensaje=502").GetProperty("Fechas");
            Assert.True(stored[0].GetProperty("Dia").GetBoolean() && stored[1].GetProperty("Noche").GetBoolean());

            app.Execute(vm.OpenNotificationCommand, aviso);
            switches = Descendants(Menu.CurrentView).OfType<Switch>().ToList();
            // Reopening shows the stored choices in the order day 1, night 1, day 2, night 2. Day
            // 1 and night 2 were set, giving true, false, false, true.
            Assert.Equal(new[] { true, false, false, true }, switches.Take(4).Select(s => s.IsToggled));
        }

        /// <summary>The shown elements inside an element, as the user sees them.</summary>
        static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.Where(e => !(e is VisualElement v) || v.IsVisible)
                .SelectMany(child => Descendants(child).Prepend(child));

        [Fact]
        public void HyperlinkNotificationOpensTheBrowser()
        {
            var vm = app.Open<NotificacionesViewModel>(Menu.NotificacionCommand);
            // Picks the first notification whose Hyperlink is true, meaning its URL is not blank.
            vm.NotificacionSelected = vm.SourceNotificaciones.First(n => n.Hyperlink);
            app.Execute(vm.TapNotificationCommand);
            var browser = (NavegadorViewModel)global::Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Last().BindingContext;
            Assert.Equal("http://127.0.0.1:5080/reglamento", browser.URL);
            // Pops the browser modal so it does not stay on top for the other tests that share the
            // app.
            Singleton.PopNavigationModal();
            app.Pump();
        }
    }
}
