/*
 * Stand-in for the employees' backend (see Api.csproj). Every answer is
 * {"Mensaje": "Ok" or the reason it failed, "Response": the data}; as the screens read it, a lookup
 * that finds nothing is an empty record and a refused save is "Ok" with the reason as its text. The
 * store starts from data.json (or the file named by RENVOVO_API_DATA) and keeps what the app posts
 * until the server stops.
 */
using System.Text;
using System.Text.Json;
using RenvoVo.Models.Models;
using Microsoft.AspNetCore.Mvc;

var json = new JsonSerializerOptions { PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true };
var dataFile = Environment.GetEnvironmentVariable("RENVOVO_API_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var db = JsonSerializer.Deserialize<Store>(File.ReadAllText(dataFile), json);
var gate = new object();
// Setting a rule's or a skill's value from the seed marks it edited; the stored copy starts clean.
db.Reglas.ForEach(r => r.Editado = false);
db.Habilidades.ForEach(h => h.Editado = false);

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => { o.SerializerOptions.PropertyNamingPolicy = null; o.SerializerOptions.PropertyNameCaseInsensitive = true; });
var app = builder.Build();

IResult Ok(object response = null) => Results.Json(new { Mensaje = "Ok", Response = response }, json);
IResult Fail(string mensaje) => Results.Json(new { Mensaje = mensaje, Response = (object)null }, json);
Empleado ByNip(string nip) => db.Empleados.FirstOrDefault(e => e.NIP == nip?.Trim());
Empleado ByNum(int num) => db.Empleados.FirstOrDefault(e => e.Num_Empleado == num);
IResult Locked(Func<IResult> work) { lock (gate) return work(); }

app.MapPost("/api/activar", (ParamActivacionToken p) => Locked(() =>
{
    var empleado = db.Empleados.FirstOrDefault(e => e.Llave == p.LlaveActivacion?.Trim());
    if (empleado == null) return Ok(new DatosAcceso { Mensaje = "La llave de activación no existe." });
    if (empleado.NIP != p.NIP) return Ok(new DatosAcceso { Mensaje = "El NIP no corresponde a la llave de activación." });
    empleado.VersionApp = p.VersionApp;
    return Ok(new DatosAcceso { Num_Empleado = empleado.Num_Empleado, Nombre_Empleado = empleado.Nombre, TipoLlaveAcceso = empleado.TipoLlaveAcceso, Mensaje = "" });
}));

app.MapGet("/api/menu", (string llave) => Locked(() =>
{
    var empleado = db.Empleados.FirstOrDefault(e => e.Llave == llave?.Trim());
    if (empleado == null) return Fail("La llave de acceso ya no es válida.");
    var sinLeer = db.Notificaciones.Count(n => n.Num_Empleado == empleado.Num_Empleado && n.Clave_Estatus != "LEI");
    return Ok(db.Menu.Where(m => empleado.Pantallas.Contains(m.PANTALLA)).Select(m => new MenuModel
    {
        ID_PANTALLA = m.ID_PANTALLA, TITULO = m.TITULO, PANTALLA = m.PANTALLA, ICONO = m.ICONO,
        HasNews = m.PANTALLA == "#Notificaciones" && sinLeer > 0, HasNewsText = m.PANTALLA == "#Notificaciones" && sinLeer > 0 ? sinLeer.ToString() : "",
    }).ToList());
}));

app.MapGet("/api/avisos", () => Locked(() => Ok(db.Avisos)));

app.MapPost("/api/notificaciones/token", (ParamActivacionToken p) => Locked(() =>
{
    var empleado = ByNum(p.Num_Empleado);
    if (empleado == null) return Fail("Empleado no encontrado.");
    if (empleado.NIP != p.NIP) return Ok("El NIP no corresponde al empleado.");
    empleado.TokenRegistrado = DateTime.Now;
    return Ok("");
}));

app.MapGet("/api/notificaciones", (int empleado) => Locked(() =>
    Ok(db.Notificaciones.Where(n => n.Num_Empleado == empleado).OrderByDescending(n => n.FechaHora_Envio)
        .Select(n => { n.Visto = n.Id_Estatus >= 3; return n; }).ToList()))); // read (LEI) means seen

IResult Marcar(decimal id, int empleado, int estatus, string clave, string descr) => Locked(() =>
{
    var n = db.Notificaciones.FirstOrDefault(x => x.Id_Mensaje == id && (empleado == 0 || x.Num_Empleado == empleado));
    if (n == null) return Fail("Notificación no encontrada.");
    if (n.Id_Estatus < estatus) { n.Id_Estatus = estatus; n.Clave_Estatus = clave; n.Descr_Estatus = descr; }
    return Ok("");
});
app.MapPost("/api/notificaciones/{id}/recibida", (decimal id, int empleado) => Marcar(id, empleado, 2, "REC", "Recibida"));
app.MapPost("/api/notificaciones/{id}/leida", (decimal id, int empleado) => Marcar(id, empleado, 3, "LEI", "Leída"));

IResult Nombramiento(Empleado empleado, decimal? turno) => Locked(() =>
{
    if (empleado == null) return Fail("Empleado no encontrado.");
    var n = db.Nombramientos.Where(x => x.Num_Empleado == empleado.Num_Empleado && (turno == null || x.Id_Turno == turno)).OrderBy(x => x.FechaHoraTurno).FirstOrDefault();
    var ahora = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
    return n == null
        ? Ok(new ResultadoNombramiento { FechaHoraConsulta = ahora, NombreEmpleado = empleado.Nombre, Nombrado = false, Mensaje = "No tienes nombramiento para el siguiente turno." })
        : Ok(new ResultadoNombramiento { FechaHoraConsulta = ahora, FechaHoraTurno = n.FechaHoraTurno, NombreEmpleado = empleado.Nombre, Nombrado = true, IdHabilidad = n.IdHabilidad, Mensaje = n.Mensaje, Aviso = n.Aviso });
});
app.MapGet("/api/nombramiento", (int? nip, int? empleado, int? turno) =>
    nip != null ? Nombramiento(ByNip(nip.ToString()), null) : Nombramiento(ByNum(empleado ?? 0), turno));

app.MapGet("/api/turnos", (int nip) => Locked(() =>
{
    var empleado = ByNip(nip.ToString());
    var turnos = empleado == null ? null : db.Turnos.FirstOrDefault(t => t.Emple_Numero == empleado.Num_Empleado);
    if (turnos == null) return Fail("No hay turnos para el periodo actual.");
    turnos.Fecha_Consulta = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
    return Ok(turnos);
}));

app.MapGet("/api/fechaschofer", (int empleado, decimal mensaje) => Locked(() =>
{
    if (ByNum(empleado) == null) return Fail("Empleado no encontrado.");
    if (!db.FechasChofer.TryGetValue(empleado, out var fechas))
    {
        // A driver not yet answering gets the next seven days, none chosen.
        fechas = new ResultadoFechasChofer { NumEmpleado = empleado, Editar = true, Fechas = Enumerable.Range(1, 7).Select(d => new FechaChofer(DateTime.Today.AddDays(d))).ToList() };
    }
    return Ok(fechas);
}));

app.MapPost("/api/fechaschofer", (ResultadoFechasChofer fechas) => Locked(() =>
{
    if (ByNum(fechas.NumEmpleado) == null) return Fail("Empleado no encontrado.");
    db.FechasChofer[fechas.NumEmpleado] = fechas;
    return Ok("");
}));

app.MapPost("/api/prestamos", (int nip) => Locked(() =>
{
    var empleado = ByNip(nip.ToString());
    if (empleado == null) return Fail("Empleado no encontrado.");
    var previo = db.Prestamos.FirstOrDefault(p => p.IdEmpleado == empleado.Num_Empleado);
    if (previo != null)
        return Ok(new ResultadoRegistroPrestamo { IdPrestamo = previo.IdPrestamo, IdEmpleado = empleado.Num_Empleado, NombreEmpleado = empleado.Nombre, FolioPrestamo = previo.FolioPrestamo, Aceptado = false, Resultado = $"Ya tienes una solicitud registrada con folio {previo.FolioPrestamo}." });
    var id = db.Prestamos.Count + 1;
    var prestamo = new ResultadoRegistroPrestamo { IdPrestamo = id, IdEmpleado = empleado.Num_Empleado, NombreEmpleado = empleado.Nombre, FolioPrestamo = $"PR-{id:0000}", Aceptado = true };
    prestamo.Resultado = $"Solicitud registrada con folio {prestamo.FolioPrestamo}.";
    db.Prestamos.Add(prestamo);
    return Ok(prestamo);
}));

app.MapGet("/api/prestamos/{id}/pdf", (decimal id) => Locked(() =>
{
    var p = db.Prestamos.FirstOrDefault(x => x.IdPrestamo == id);
    return p == null ? Fail("Préstamo no encontrado.") : Ok(Convert.ToBase64String(Pdf.Build("Solicitud de prestamo", $"Folio: {p.FolioPrestamo}", $"Empleado: {p.IdEmpleado} {p.NombreEmpleado}", $"Fecha: {DateTime.Today:dd/MM/yyyy}")));
}));

app.MapPost("/api/prestamos/{id}/correo", (decimal id, string correo) => Locked(() =>
{
    if (db.Prestamos.All(x => x.IdPrestamo != id)) return Fail("Préstamo no encontrado.");
    if (string.IsNullOrWhiteSpace(correo) || !correo.Contains('@') || correo.EndsWith("@")) return Fail("El correo no es válido.");
    db.Correos.Add($"{id} {correo}");
    Console.WriteLine($"[correo] solicitud {id} enviada a {correo}");
    return Ok("");
}));

// An unknown plate or container is an empty record.
app.MapGet("/api/aduana/cargasuelta", (string placa) => Locked(() =>
    Ok(db.CargaSuelta.FirstOrDefault(c => string.Equals(c.PLACAS, placa?.Trim(), StringComparison.OrdinalIgnoreCase)) ?? new ResultadoCargaSuelta())));

app.MapGet("/api/aduana/contenedor", (string numero) => Locked(() =>
    Ok(db.Contenedores.FirstOrDefault(c => string.Equals(c.CONTENEDOR, numero?.Trim(), StringComparison.OrdinalIgnoreCase)) ?? new ResultadoContenedor())));

app.MapGet("/api/reglas", (int empleado) => Locked(() => ByNum(empleado) == null ? Fail("Empleado no encontrado.") : Ok(db.Reglas)));

// A refused save stores nothing.
app.MapPost("/api/reglas", (List<ConfigReglaNombramiento> reglas) => Locked(() =>
{
    var desconocida = reglas.FirstOrDefault(r => r.Editado && db.Reglas.All(x => x.IdRegla != r.IdRegla));
    if (desconocida != null) return Ok($"La regla {desconocida.IdRegla} no existe.");
    foreach (var r in reglas.Where(r => r.Editado))
    {
        var guardada = db.Reglas.First(x => x.IdRegla == r.IdRegla);
        guardada.EsRestrictiva = r.EsRestrictiva;
        guardada.Usuario = r.Usuario;
        guardada.Editado = false;
    }
    return Ok("");
}));

app.MapGet("/api/habilidades", (string nip) => Locked(() =>
{
    var empleado = ByNip(nip);
    if (empleado == null) return Fail("Empleado no encontrado.");
    return Ok(db.Habilidades.Select(h => new ResultadoDomingosCont { IdHabilidad = h.IdHabilidad, DescrHabilidad = h.DescrHabilidad, MaxDomingos = h.MaxDomingos, Editado = false, Is_Admin = empleado.Admin, Is_Nomb = empleado.Nombramientos, NIP = nip }).ToList());
}));

app.MapPost("/api/habilidades", (List<ResultadoDomingosCont> habilidades) => Locked(() =>
{
    foreach (var h in habilidades)
    {
        var empleado = ByNip(h.NIP);
        if (empleado == null || !(empleado.Admin || empleado.Nombramientos)) return Ok("No tienes permiso para editar las habilidades.");
        if (db.Habilidades.All(x => x.IdHabilidad != h.IdHabilidad)) return Ok($"La habilidad {h.IdHabilidad} no existe.");
    }
    foreach (var h in habilidades) db.Habilidades.First(x => x.IdHabilidad == h.IdHabilidad).MaxDomingos = h.MaxDomingos;
    return Ok("");
}));

app.MapGet("/api/requisiciones", () => Locked(() => Ok(db.Requisiciones.Select(r => new ResultadoRequisicion { REQUI = r.REQUI, REQUIstr = r.REQUI.ToString() }).ToList())));

app.MapGet("/api/requisiciones/{requi}", (decimal requi, string nip) => Locked(() =>
{
    var r = db.Requisiciones.FirstOrDefault(x => x.REQUI == requi);
    var empleado = ByNip(nip);
    if (r == null) return Fail($"La requisición {requi} no existe.");
    r.Is_Admin = empleado?.Admin ?? false;
    r.Is_Nomb = empleado?.Nombramientos ?? false;
    return Ok(r);
}));

app.MapPost("/api/requisiciones/{requi}", (decimal requi, bool ivr, bool salida, short hrsSalida, bool jornadaLarga, string nip) => Locked(() =>
{
    var r = db.Requisiciones.FirstOrDefault(x => x.REQUI == requi);
    var empleado = ByNip(nip);
    if (r == null) return Ok($"La requisición {requi} no existe.");
    if (empleado == null || !(empleado.Admin || empleado.Nombramientos)) return Ok("No tienes permiso para editar la requisición.");
    r.IVR_DISABLE = ivr; r.CDA_OUT_PERMIT = salida; r.CDA_OUT_HRS = hrsSalida; r.JORNADA_LARGA = jornadaLarga;
    return Ok("OK");
}));

app.MapGet("/api/perfil", (int empleado) => Locked(() =>
{
    var perfil = db.Perfiles.FirstOrDefault(p => p.NumEmpleado == empleado);
    if (perfil == null) return Fail("Empleado no encontrado.");
    perfil.CatTransporte = db.Transporte;
    return Ok(perfil);
}));

app.MapGet("/api/parametros", () => Locked(() => Ok(db.Parametros)));

app.MapPost("/api/parametros", (ParametrosSistemaNombramientos p) => Locked(() =>
{
    if (!db.Parametros.Permiso_Editar) return Fail("No tienes permiso para editar los parámetros.");
    p.Permiso_Consultar = db.Parametros.Permiso_Consultar; p.Permiso_Editar = db.Parametros.Permiso_Editar;
    p.Permiso_Editar_Captura_Requis = db.Parametros.Permiso_Editar_Captura_Requis; p.Permiso_Editar_Libera_Turnos = db.Parametros.Permiso_Editar_Libera_Turnos;
    p.Permiso_Editar_Hr_Nom_Proceso = db.Parametros.Permiso_Editar_Hr_Nom_Proceso;
    db.Parametros = p;
    return Ok("Parámetros guardados.");
}));

app.MapGet("/api/eventos", (int empleado) => Locked(() => ByNum(empleado) == null ? Fail("Empleado no encontrado.") : Ok(db.Eventos)));

app.MapPost("/api/eventos/inscripcion", (EventoEmpleado i) => Locked(() =>
{
    var evento = db.Eventos.FirstOrDefault(e => e.Id_Evento == i.Id_Evento);
    if (evento == null) return Fail("El evento no existe.");
    if (ByNum(i.Num_Empleado) == null) return Fail("Empleado no encontrado.");
    var familiares = evento.Actividades_Evento?.Any(a => a.Incluye_Familiares) ?? false;
    if (!familiares && i.Fam_Adultos + i.Fam_Ninos > 0) return Ok(new EventoEmpleado { Id_Evento = i.Id_Evento, Num_Empleado = i.Num_Empleado, MsjResult = "Este evento no admite familiares." });
    db.Inscripciones.RemoveAll(x => x.Id_Evento == i.Id_Evento && x.Num_Empleado == i.Num_Empleado);
    i.Fecha_Hora_Inscribe = DateTime.Now;
    i.MsjResult = $"Inscripción a {evento.Titulo_Evento} registrada.";
    db.Inscripciones.Add(i);
    return Ok(i);
}));

app.Run();

/// <summary>An employee as the backend knows them: access key, NIP, the screens they may open and their roles.</summary>
class Empleado
{
    public int Num_Empleado { get; set; }
    public string Nombre { get; set; }
    public string NIP { get; set; }
    public string Llave { get; set; }
    public string TipoLlaveAcceso { get; set; }
    public List<string> Pantallas { get; set; } = new();
    public bool Admin { get; set; }
    public bool Nombramientos { get; set; }
    public string VersionApp { get; set; }
    public DateTime? TokenRegistrado { get; set; }
}

class Nombramiento
{
    public int Num_Empleado { get; set; }
    public decimal Id_Turno { get; set; }
    public string FechaHoraTurno { get; set; }
    public int? IdHabilidad { get; set; }
    public string Mensaje { get; set; }
    public string Aviso { get; set; }
}

class Store
{
    public List<Empleado> Empleados { get; set; } = new();
    public List<MenuModel> Menu { get; set; } = new();
    public List<AvisoModel> Avisos { get; set; } = new();
    public List<MensajeNotificacion> Notificaciones { get; set; } = new();
    public List<Nombramiento> Nombramientos { get; set; } = new();
    public List<ResultadoTurnos> Turnos { get; set; } = new();
    public Dictionary<int, ResultadoFechasChofer> FechasChofer { get; set; } = new();
    public List<ResultadoRegistroPrestamo> Prestamos { get; set; } = new();
    public List<string> Correos { get; set; } = new();
    public List<ResultadoCargaSuelta> CargaSuelta { get; set; } = new();
    public List<ResultadoContenedor> Contenedores { get; set; } = new();
    public List<ConfigReglaNombramiento> Reglas { get; set; } = new();
    public List<ResultadoDomingosCont> Habilidades { get; set; } = new();
    public List<ResultadoDetRequisicion> Requisiciones { get; set; } = new();
    public List<ResultadoPerfilEmpleado> Perfiles { get; set; } = new();
    public List<ResultadoCatTransporte> Transporte { get; set; } = new();
    public ParametrosSistemaNombramientos Parametros { get; set; } = new();
    public List<Evento> Eventos { get; set; } = new();
    public List<EventoEmpleado> Inscripciones { get; set; } = new();
}

/// <summary>A one-page PDF with one line of Helvetica per text, offsets computed for the xref table.</summary>
static class Pdf
{
    public static byte[] Build(params string[] lines)
    {
        var text = new StringBuilder("BT /F1 14 Tf 72 760 Td 18 TL");
        foreach (var line in lines) text.Append($" ({line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) '");
        text.Append(" ET");
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:0000000000} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}
