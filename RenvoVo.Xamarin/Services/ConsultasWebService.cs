/*
 * Calls the employees' backend over HTTP with JSON bodies. The server answers every route with
 * {"Mensaje": ..., "Response": ...}; Response is read into the type each caller expects. A call
 * that fails to connect gives a ResponseClient whose Mensaje is the error. The base address comes
 * from the RENVOVO_API_URL environment variable, else from the settings.json shipped in the app.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenvoVo.Models.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace RenvoVo.Xamarin.Services
{
    /// <summary>
    /// Instances hold no state, so callers create one per call. Every instance shares the single
    /// static client and its base address.
    /// </summary>
    public class ConsultasWebService
    {
        /// <summary>
        /// The address is resolved once, when the class is first used. "api/..." paths resolve
        /// against it, so a base without a trailing slash would have its last segment replaced. An
        /// exception while reading settings surfaces at that first use, not as a ResponseClient.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { BaseAddress = new Uri(BaseAddress()) };

        private static string BaseAddress()
        {
            var url = Environment.GetEnvironmentVariable("RENVOVO_API_URL");
            if (!string.IsNullOrWhiteSpace(url)) return url;
            // The name is the project's default namespace plus the file name, so settings.json
            // must be embedded under exactly this name.
            using (var stream = typeof(ConsultasWebService).Assembly.GetManifestResourceStream("RenvoVo.Xamarin.settings.json"))
            using (var reader = new StreamReader(stream))
                return JObject.Parse(reader.ReadToEnd())["ApiUrl"].ToString();
        }

        /// <summary>
        /// T is only the type Response is converted into. The status code is not checked: any body
        /// is parsed, and one that is not JSON throws in Parse and ends in the catch.
        /// </summary>
        private static async Task<ResponseClient> Send<T>(HttpMethod method, string path, object body = null)
        {
            try
            {
                var request = new HttpRequestMessage(method, path);
                // With a null body no content is sent, which covers GETs and the POSTs that pass
                // everything in the query.
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                var answer = await client.SendAsync(request);
                var json = JObject.Parse(await answer.Content.ReadAsStringAsync());
                // Example: {"Mensaje":"Ok","Response":null} gives Response "" for T string and
                // null for any other T, so a caller's as-cast to a list gets null.
                var response = json["Response"];
                return new ResponseClient
                {
                    Mensaje = json["Mensaje"]?.ToString(),
                    Response = response == null || response.Type == JTokenType.Null ? (typeof(T) == typeof(string) ? "" : null) : response.ToObject<T>()
                };
            }
            catch (Exception ex)
            {
                // A connection, parse or ToObject failure all give Response "" whatever T is, so
                // list casts by callers give null here too.
                return new ResponseClient { Mensaje = ex.Message, Response = "" };
            }
        }

        /// <summary>
        /// The invariant culture keeps the decimal point, so 12.5 becomes "12.5" and not "12,5".
        /// Percent-encoding then turns "a b" into "a%20b".
        /// </summary>
        private static string Escape(object value) => Uri.EscapeDataString(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));

        public Task<ResponseClient> Activar(int nip, string llave) =>
            Send<DatosAcceso>(HttpMethod.Post, "api/activar", new ParamActivacionToken { NIP = nip.ToString(), LlaveActivacion = llave, VersionApp = typeof(ConsultasWebService).Assembly.GetName().Version.ToString(2) });

        public Task<ResponseClient> GetMenu(string accessKey) => Send<List<MenuModel>>(HttpMethod.Get, $"api/menu?llave={Escape(accessKey)}");

        public Task<ResponseClient> GetAvisos() => Send<List<AvisoModel>>(HttpMethod.Get, "api/avisos");

        /// <summary>
        /// Only the employee number and NIP are sent; the body carries no token value.
        /// </summary>
        public Task<ResponseClient> PostNotificacionesTokenRefresh(int numEmpleado, string nip) =>
            Send<string>(HttpMethod.Post, "api/notificaciones/token", new ParamActivacionToken { Num_Empleado = numEmpleado, NIP = nip });

        public Task<ResponseClient> GetNotificaciones(int numEmpleado) => Send<List<MensajeNotificacion>>(HttpMethod.Get, $"api/notificaciones?empleado={numEmpleado}");

        public Task<ResponseClient> PostNotificacionRecibida(int numEmpleado, decimal idMensaje) =>
            Send<string>(HttpMethod.Post, $"api/notificaciones/{Escape(idMensaje)}/recibida?empleado={numEmpleado}");

        public Task<ResponseClient> PostLecturaNotificacion(int numEmpleado, decimal idMensaje) =>
            Send<string>(HttpMethod.Post, $"api/notificaciones/{Escape(idMensaje)}/leida?empleado={numEmpleado}");

        public Task<ResponseClient> ConsultaNombramiento(int nip) => Send<ResultadoNombramiento>(HttpMethod.Get, $"api/nombramiento?nip={nip}");

        public Task<ResponseClient> ConsultaNombramientoIDEmpleado(int idEmpleado, int idTurno) =>
            Send<ResultadoNombramiento>(HttpMethod.Get, $"api/nombramiento?empleado={idEmpleado}&turno={idTurno}");

        public Task<ResponseClient> ConsultaTurnos(int nip) => Send<ResultadoTurnos>(HttpMethod.Get, $"api/turnos?nip={nip}");

        public Task<ResponseClient> ConsultaFechas(int numEmpleado, decimal idMensaje) =>
            Send<ResultadoFechasChofer>(HttpMethod.Get, $"api/fechaschofer?empleado={numEmpleado}&mensaje={Escape(idMensaje)}");

        public Task<ResponseClient> PostFechasChofer(ResultadoFechasChofer fechas) => Send<string>(HttpMethod.Post, "api/fechaschofer", fechas);

        /// <summary>
        /// This POST has no body; the NIP travels in the query.
        /// </summary>
        public Task<ResponseClient> RegistrarPrestamo(int nip) => Send<ResultadoRegistroPrestamo>(HttpMethod.Post, $"api/prestamos?nip={nip}");

        /// <summary>
        /// The PDF arrives in Response as a string, not as a byte stream.
        /// </summary>
        public Task<ResponseClient> GetPDFPrestamo(decimal idPrestamo) => Send<string>(HttpMethod.Get, $"api/prestamos/{Escape(idPrestamo)}/pdf");

        public Task<ResponseClient> SendEmailDocPrestamo(decimal idPrestamo, string correo) =>
            Send<string>(HttpMethod.Post, $"api/prestamos/{Escape(idPrestamo)}/correo?correo={Escape(correo)}");

        public Task<ResponseClient> GetAduanaCargaSuelta(string placa) => Send<ResultadoCargaSuelta>(HttpMethod.Get, $"api/aduana/cargasuelta?placa={Escape(placa)}");

        public Task<ResponseClient> GetAduanaContenedor(string contenedor) => Send<ResultadoContenedor>(HttpMethod.Get, $"api/aduana/contenedor?numero={Escape(contenedor)}");

        public Task<ResponseClient> GetConfiguracionReglasQUATEZO(int numEmpleado) =>
            Send<List<ConfigReglaNombramiento>>(HttpMethod.Get, $"api/reglas?empleado={numEmpleado}");

        public Task<ResponseClient> PostConfiguracionReglasQUATEZO(List<ConfigReglaNombramiento> reglas) => Send<string>(HttpMethod.Post, "api/reglas", reglas);

        public Task<ResponseClient> GetParametrosHabilidadesQUATEZO(string nip) => Send<List<ResultadoDomingosCont>>(HttpMethod.Get, $"api/habilidades?nip={Escape(nip)}");

        public Task<ResponseClient> PostParametrosHabilidadesQUATEZO(List<ResultadoDomingosCont> habilidades) => Send<string>(HttpMethod.Post, "api/habilidades", habilidades);

        public Task<ResponseClient> GetParametrosRequiQUATEZO() => Send<List<ResultadoRequisicion>>(HttpMethod.Get, "api/requisiciones");

        public Task<ResponseClient> GetParametrosDetalleRequiQUATEZO(decimal requi, string nip) =>
            Send<ResultadoDetRequisicion>(HttpMethod.Get, $"api/requisiciones/{Escape(requi)}?nip={Escape(nip)}");

        /// <summary>
        /// Interpolated bools render as "True" or "False", so ivr=true is sent as ivr=True.
        /// </summary>
        public Task<ResponseClient> PostParametrosRequiQUATEZO(decimal requi, bool ivr, bool salida, short hrsSalida, bool jornadaLarga, string nip) =>
            Send<string>(HttpMethod.Post, $"api/requisiciones/{Escape(requi)}?ivr={ivr}&salida={salida}&hrsSalida={hrsSalida}&jornadaLarga={jornadaLarga}&nip={Escape(nip)}");

        public Task<ResponseClient> GetPerfilEmpleado(int numEmpleado) => Send<ResultadoPerfilEmpleado>(HttpMethod.Get, $"api/perfil?empleado={numEmpleado}");

        public Task<ResponseClient> GetParametrosSistema() => Send<ParametrosSistemaNombramientos>(HttpMethod.Get, "api/parametros");

        public Task<ResponseClient> PostParametrosSistema(ParametrosSistemaNombramientos parametros) => Send<string>(HttpMethod.Post, "api/parametros", parametros);

        public Task<ResponseClient> GetEventos(int numEmpleado) => Send<List<Evento>>(HttpMethod.Get, $"api/eventos?empleado={numEmpleado}");

        /// <summary>
        /// The answer is read as EventoEmpleado, whose MsjResult the events screen shows.
        /// </summary>
        public Task<ResponseClient> PostEventoEmpleado(EventoEmpleado inscripcion) => Send<EventoEmpleado>(HttpMethod.Post, "api/eventos/inscripcion", inscripcion);
    }
}
