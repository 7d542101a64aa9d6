// Stand-in for the RegistroSesion REST back end (not available here): ASP.NET Core on 127.0.0.1
// serving the paths of 021's UrlServicio, 014's LoginService and 016's UrlServices.
// V2 answers are enveloped ({success, message, code, response}; errors: success=false + message),
// V3 answers are the bare payload (errors: HTTP 4xx with the message as text).
// Subscriptions, users, persons, groups, tasks and incidents come from datos.json (beside the dll);
// tokens, sessions, devices and push tokens live in memory while it runs; image records and mails
// are checked and answered (each image record is printed).
// Start: dotnet run --project stubs/ApiServer --urls http://127.0.0.1:PORT
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var datos = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "datos.json")))!;
var estado = new Estado();

// ---------- V2: seguridad ----------
// Las credenciales llegan en el cuerpo (JSON), no en la dirección.
app.MapPost("/api/v2/seguridadinternet/login", (JsonObject credenciales) =>
{
    var u = BuscarUsuario(Str(credenciales, "suscripcion"), Str(credenciales, "usuario"), Str(credenciales, "password"));
    if (u == null) return V2Error("Usuario o contraseña incorrectos", 401);
    var token = Guid.NewGuid().ToString("N");
    lock (estado) estado.Tokens[token] = u;
    return V2(token);
});

app.MapGet("/api/v2/seguridadinternet/logout", (HttpContext ctx) =>
{
    var token = TokenDe(ctx);
    bool borrado;
    lock (estado) borrado = token != null && estado.Tokens.Remove(token);
    return borrado ? V2(true) : V2Error("Token no válido o caducado", 401);
});

app.MapGet("/api/v2/seguridadinternet/tokenUsuarioTpv", (HttpContext ctx) =>
{
    var u = UsuarioDe(ctx);
    return u == null ? V2Error("Token no válido o caducado", 401) : V2(TokenUsuario(u, TokenDe(ctx)!));
});

app.MapGet("/api/v2/seguridadinternet/tokenUsuario", (HttpContext ctx) =>
{
    var u = UsuarioDe(ctx);
    return u == null ? Results.Text("Token no válido o caducado", statusCode: 401) : Results.Json(TokenUsuario(u, TokenDe(ctx)!));
});

app.MapGet("/api/v2/seguridadinternet/GetEntornoSuscripcion", (string? nombreSuscripcion) =>
{
    var s = Suscripcion(nombreSuscripcion);
    return s == null ? V2Error("Suscripción no encontrada", 404) : V2(Int(s, "Entorno"));
});

app.MapPost("/api/v3/SeguridadInternet/permisosUsuario", (HttpContext ctx, JsonObject credenciales) =>
{
    if (UsuarioDe(ctx) == null) return SinToken();
    string? suscripcion = Str(credenciales, "suscripcion"), usuario = Str(credenciales, "usuario"), password = Str(credenciales, "password");
    var u = BuscarUsuario(suscripcion, usuario, password);
    if (u == null) return Results.Text("Usuario o contraseña incorrectos", statusCode: 401);
    return Results.Json(new JsonObject
    {
        ["Id"] = Int(u, "Id"), ["Suscripcion"] = suscripcion, ["Usuario"] = usuario, ["Password"] = password,
        ["EsAdministrador"] = u["EsAdministrador"]?.GetValue<bool>() ?? false
    });
});

// ---------- V3: conexión e IP pública ----------
app.MapGet("/api/v3/conexion", () => Results.Json(true));
app.MapGet("/ip", (HttpContext ctx) => Results.Text(ctx.Connection.RemoteIpAddress?.MapToIPv4().ToString() ?? ""));

// ---------- V2: dispositivos ----------
app.MapPost("/api/v2/dispositivos/saveDispositivoLocal", (HttpContext ctx, JsonObject dispositivo) =>
{
    var u = UsuarioDe(ctx);
    if (u == null) return V2Error("Token no válido o caducado", 401);
    lock (estado)
    {
        var lista = estado.Dispositivos.Where(d => Int(d, "IdSuscripcion") == Int(u, "IdSuscripcion")).ToList();
        var existente = lista.FirstOrDefault(d => Str(d, "Identificador") == Str(dispositivo, "Identificador"));
        if (existente == null)
        {
            existente = new JsonObject { ["Id"] = lista.Count + 1, ["NumeroDispositivoFrontal"] = lista.Count + 1, ["IdSuscripcion"] = Int(u, "IdSuscripcion"), ["Identificador"] = Str(dispositivo, "Identificador") };
            estado.Dispositivos.Add(existente);
        }
        existente["Nombre"] = Str(dispositivo, "Nombre");
        existente["FechaUltimoAcceso"] = dispositivo["FechaUltimoAcceso"]?.DeepClone();
        return V2(existente.DeepClone());
    }
});

// ---------- V3: registro de sesiones ----------
// "producto" es el código del producto (el de login), no el nombre que la app guarda en Aplicacion:
// aquí hay un solo producto, así que se devuelven todas las sesiones de la persona.
app.MapGet("/api/v3/registrosesiones/getusuariossesionesbyidpersona", (HttpContext ctx) => ConUsuario(ctx, u =>
{
    lock (estado)
        return Results.Json(new JsonArray(estado.Sesiones
            .Where(s => Int(s, "IdPersona") == Int(u, "IdPersona"))
            .OrderByDescending(s => Fecha(s, "Inicio")).Select(ConTareas).ToArray()));
}));

app.MapGet("/api/v3/registrosesiones/getincidenciassesion", (HttpContext ctx) => ConUsuario(ctx, u =>
    Results.Json(new JsonArray(datos["Incidencias"]!.AsArray().Where(i => Int(i!, "IdSuscripcion") == Int(u, "IdSuscripcion")).Select(i => i!.DeepClone()).ToArray()))));

app.MapGet("/api/v3/registrosesiones/gettareasbyidpersona", (HttpContext ctx) => ConUsuario(ctx, u =>
    Results.Json(new JsonArray(datos["Tareas"]!.AsArray().Where(t => Int(t!, "IdPersona") == Int(u, "IdPersona")).Select(t => t!.DeepClone()).ToArray()))));

app.MapGet("/api/v3/registrosesiones", (HttpContext ctx, int id) => ConUsuario(ctx, u =>
{
    lock (estado)
    {
        var s = SesionDe(u, id);
        return s == null ? NoEncontrado("Sesión", id) : Results.Json(ConTareas(s));
    }
}));

app.MapDelete("/api/v3/registrosesiones", (HttpContext ctx, int id) => ConUsuario(ctx, u =>
{
    lock (estado)
    {
        var s = SesionDe(u, id);
        if (s == null) return NoEncontrado("Sesión", id);
        estado.Sesiones.Remove(s);
        return Results.Json(true);
    }
}));

// Guarda (alta o modificación) la sesión del usuario y cierra las otras sesiones que tenga abiertas.
app.MapPost("/api/v3/registrosesiones/saveycerrarsesiones", (HttpContext ctx, JsonObject sesion) => ConUsuario(ctx, u =>
{
    lock (estado)
    {
        var id = Int(sesion, "Id");
        var anterior = id == 0 ? null : SesionDe(u, id);
        if (id != 0 && anterior == null) return NoEncontrado("Sesión", id);
        if (anterior != null) estado.Sesiones.Remove(anterior);
        else sesion["Id"] = id = ++estado.UltimoIdSesion;
        sesion["IdPersona"] = Int(u, "IdPersona");
        sesion["IdSuscripcion"] = Int(u, "IdSuscripcion");
        foreach (var hijos in new[] { "UsuarioSesionesTarea", "UsuarioSesionIncidencias" })
            foreach (var h in (sesion[hijos] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                if (Int(h, "Id") == 0) h["Id"] = ++estado.UltimoIdHijo;
                h["IdUsuarioSesion"] = id;
            }
        var inicio = Fecha(sesion, "Inicio") ?? DateTime.Now;
        foreach (var abierta in estado.Sesiones.Where(s => Int(s, "IdPersona") == Int(u, "IdPersona") && Fecha(s, "Fin") == null))
            abierta["Fin"] = inicio > Fecha(abierta, "Inicio") ? inicio : Fecha(abierta, "Inicio");
        estado.Sesiones.Add(sesion);
        return Results.Json(ConTareas(sesion));
    }
}));

app.MapPost("/api/v3/registrosesiones/saveimagesbbdd", (HttpContext ctx, JsonObject imagen) => ConUsuario(ctx, u =>
{
    lock (estado)
    {
        var id = Int(imagen, "idUsuarioSesion");
        if (SesionDe(u, id) == null) return NoEncontrado("Sesión", id);
        Console.WriteLine($"Imagen registrada: sesión {id}, {Str(imagen, "azurePath")}{Str(imagen, "name")}");
        return Results.Json(true);
    }
}));

app.MapGet("/api/v3/registrosesiones/getultimasesionabierta", (HttpContext ctx, bool? allowNull) => ConUsuario(ctx, u =>
{
    lock (estado)
    {
        var s = estado.Sesiones.Where(x => Int(x, "IdPersona") == Int(u, "IdPersona") && Fecha(x, "Fin") == null).OrderBy(x => Fecha(x, "Inicio")).LastOrDefault();
        return Results.Json(s != null ? ConTareas(s) : allowNull == true ? null : new JsonObject { ["Id"] = 0 });
    }
}));

// Minutos de sesión de la persona por día de la semana, para la semana que empieza en "date" (ticks).
app.MapGet("/api/v3/registrosesiones/GetSesionesGrafico", (HttpContext ctx, long date) => ConUsuario(ctx, u =>
{
    var inicio = new DateTime(date);
    List<JsonObject> sesiones;
    lock (estado)
        sesiones = estado.Sesiones.Where(s => Int(s, "IdPersona") == Int(u, "IdPersona") && Fecha(s, "Fin") != null
            && Fecha(s, "Inicio") >= inicio && Fecha(s, "Inicio") < inicio.AddDays(7)).ToList();
    var items = sesiones.GroupBy(s => Fecha(s, "Inicio")!.Value.DayOfWeek)
        .Select(g => (JsonNode)new JsonObject { ["Dia"] = (int)g.Key, ["DuracionMinutos"] = (decimal)g.Sum(s => (Fecha(s, "Fin")!.Value - Fecha(s, "Inicio")!.Value).TotalMinutes) });
    return Results.Json(new JsonObject
    {
        ["Year"] = ISOWeek.GetYear(inicio.AddDays(3)), ["WeekOfYear"] = ISOWeek.GetWeekOfYear(inicio.AddDays(3)),
        ["ItemsSesiones"] = new JsonArray(items.ToArray()), ["ItemsCrm"] = new JsonArray()
    });
}));

// ---------- V3: permisos ----------
app.MapGet("/api/v3/permisosdialogo/getpermisosdialogo", (HttpContext ctx, int idGrupo) => ConUsuario(ctx, u =>
{
    var g = datos["Grupos"]!.AsArray().FirstOrDefault(x => Int(x!, "Id") == idGrupo && Int(x!, "IdSuscripcion") == Int(u, "IdSuscripcion"));
    return g == null ? NoEncontrado("Grupo", idGrupo) : Results.Json(g.DeepClone());
}));

app.MapGet("/api/v3/permisosdialogo/GetOrigenSesionUsuario", (HttpContext ctx, int idPersona) => ConUsuario(ctx, u =>
{
    var p = datos["Personas"]!.AsArray().FirstOrDefault(x => Int(x!, "Id") == idPersona && Int(x!, "IdSuscripcion") == Int(u, "IdSuscripcion"));
    return p == null ? NoEncontrado("Persona", idPersona) : Results.Json(p["OrigenSesionUsuario"]?.DeepClone());
}));

// ---------- V3: notificaciones y correo ----------
app.MapPost("/api/v3/notificacionesregistrosesion/saveTokenNotificacion", (HttpContext ctx, JsonObject push) => ConUsuario(ctx, u =>
{
    lock (estado)
    {
        var existente = estado.PushDevices.FirstOrDefault(p => Str(p, "Token") == Str(push, "Token"));
        push["Id"] = existente != null ? Int(existente, "Id") : estado.PushDevices.Count + 1;
        if (existente != null) estado.PushDevices.Remove(existente);
        var persona = push["PushDevicePersona"] as JsonObject ?? new JsonObject();
        persona["Id"] = push["Id"]!.GetValue<int>();
        persona["IdPushDevice"] = push["Id"]!.GetValue<int>();
        if (Int(persona, "IdPersona") == 0) persona["IdPersona"] = Int(u, "IdPersona");
        push["PushDevicePersona"] = persona;
        estado.PushDevices.Add(push);
        return Results.Json(push.DeepClone());
    }
}));

app.MapPost("/api/v3/comunicacion/sendemail", (HttpContext ctx, JsonNode? mensaje) => ConUsuario(ctx, u =>
{
    return mensaje == null ? Results.Text("Mensaje vacío", statusCode: 400) : Results.Json(true);
}));

app.Start();
// --parentpid PID (lo pasan las pruebas): el servidor se para cuando termina ese proceso.
if (int.TryParse(builder.Configuration["parentpid"], out var pidPadre))
    _ = System.Diagnostics.Process.GetProcessById(pidPadre).WaitForExitAsync().ContinueWith(_ => app.StopAsync());
Console.WriteLine("ApiServer escuchando en " + string.Join(", ", app.Urls));
app.WaitForShutdown();

// ---------- Ayudantes ----------
JsonNode? Suscripcion(string? nombre) =>
    datos["Suscripciones"]!.AsArray().FirstOrDefault(s => string.Equals(Str(s!, "Nombre"), nombre?.Trim(), StringComparison.OrdinalIgnoreCase));

// La contraseña vale en claro o en MD5 hexadecimal (como la manda permisosUsuario).
JsonNode? BuscarUsuario(string? suscripcion, string? usuario, string? password)
{
    var s = Suscripcion(suscripcion);
    if (s == null || password == null) return null;
    return datos["Usuarios"]!.AsArray().FirstOrDefault(u => Int(u!, "IdSuscripcion") == Int(s, "Id")
        && string.Equals(Str(u!, "Usuario"), usuario?.Trim(), StringComparison.OrdinalIgnoreCase)
        && (Str(u!, "Password") == password || Md5(Str(u!, "Password")) == password.ToLowerInvariant()));
}

string? TokenDe(HttpContext ctx)
{
    var t = ctx.Request.Headers["authtoken"].ToString();
    return string.IsNullOrEmpty(t) ? ctx.Request.Query["token"].ToString() : t;
}

JsonNode? UsuarioDe(HttpContext ctx)
{
    var t = TokenDe(ctx);
    lock (estado) return !string.IsNullOrEmpty(t) && estado.Tokens.TryGetValue(t, out var u) ? u : null;
}

IResult ConUsuario(HttpContext ctx, Func<JsonNode, IResult> accion)
{
    var u = UsuarioDe(ctx);
    return u == null ? SinToken() : accion(u);
}

JsonObject? SesionDe(JsonNode u, int id) => estado.Sesiones.FirstOrDefault(s => Int(s, "Id") == id && Int(s, "IdPersona") == Int(u, "IdPersona"));

// Copia de la sesión con la tarea de cada línea de tareas.
JsonNode ConTareas(JsonObject s)
{
    var copia = s.DeepClone();
    foreach (var h in (copia["UsuarioSesionesTarea"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        h["Tarea"] = datos["Tareas"]!.AsArray().FirstOrDefault(t => Int(t!, "Id") == Int(h, "IdTarea"))?.DeepClone();
    return copia;
}

JsonObject TokenUsuario(JsonNode u, string token)
{
    var s = datos["Suscripciones"]!.AsArray().First(x => Int(x!, "Id") == Int(u, "IdSuscripcion"))!;
    return new JsonObject
    {
        ["Suscripcion"] = Int(s, "Id"), ["SuscripcionNombre"] = Str(s, "Nombre"), ["Grupo"] = Int(u, "IdGrupo"),
        ["Sesion"] = token, ["Tipo"] = 0, ["Id"] = Int(u, "Id"), ["User"] = Str(u, "Usuario"), ["FullName"] = Str(u, "FullName"),
        ["EMail"] = Str(u, "EMail"), ["Issued"] = DateTime.Now, ["FranjaHoraria"] = "Europe/Madrid",
        ["Erp"] = new JsonObject { ["PersonaAsociada"] = Int(u, "IdPersona"), ["Departamento"] = 0 }
    };
}

static IResult V2(object? respuesta) => Results.Json(new { success = true, message = (string?)null, code = 200, response = respuesta });
static IResult V2Error(string mensaje, int codigo) => Results.Json(new { success = false, message = mensaje, code = codigo, response = (object?)null });
static IResult SinToken() => Results.Text("Token no válido o caducado", statusCode: 401);
static IResult NoEncontrado(string que, int id) => Results.Text($"{que} {id} no existe", statusCode: 404);
static int Int(JsonNode n, string k) => n[k] is JsonValue v && v.TryGetValue<int>(out var i) ? i : 0;
static string? Str(JsonNode n, string k) => n[k] is JsonValue v && v.TryGetValue<string>(out var s) ? s : null;
static DateTime? Fecha(JsonNode n, string k) => n[k] is JsonValue v && v.TryGetValue<DateTime>(out var d) ? d : null;
static string Md5(string? s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s ?? ""))).ToLowerInvariant();

class Estado
{
    public Dictionary<string, JsonNode> Tokens = new();
    public List<JsonObject> Sesiones = new(), Dispositivos = new(), PushDevices = new();
    public int UltimoIdSesion, UltimoIdHijo;
}
