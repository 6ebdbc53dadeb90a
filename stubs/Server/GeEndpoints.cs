// Part of the stand-in for the API server: the record, form-log, menu and mail endpoints.
using System.Security.Claims;
using System.Text.Json;
using SoldeLor.Shared.DTO;
using SoldeLor.Shared.GE;
using SoldeLor.Shared.Notification;

namespace Stubs.Server;

public static class GeEndpoints
{
    public static void MapGe(this WebApplication app)
    {
        var s = app.Services.GetRequiredService<Store>();
        var ge = app.MapGroup("api/ge").RequireAuthorization();

        Records(ge, "corporacion", s, s.Corporaciones, r => r.CodigoCorporacion, null,
            u => s.Corporaciones.Where(c => s.CorporacionUsuarios.Any(l => l.IdUsuario == u && l.CodigoCorporacion == c.CodigoCorporacion)));
        Records(ge, "empresa", s, s.Empresas, r => r.CodigoEmpresa, null,
            u => s.Empresas.Where(e => s.EmpresaUsuarios.Any(l => l.IdUsuario == u && l.CodigoEmpresa == e.CodigoEmpresa)));
        Records(ge, "corporacionusuario", s, s.CorporacionUsuarios, r => r.IdCorporacionUsuario.ToString(),
            (r, id) => r.IdCorporacionUsuario = id, u => s.CorporacionUsuarios.Where(l => l.IdUsuario == u));
        Records(ge, "empresausuario", s, s.EmpresaUsuarios, r => r.IdEmpresaUsuario.ToString(),
            (r, id) => r.IdEmpresaUsuario = id, u => s.EmpresaUsuarios.Where(l => l.IdUsuario == u));
        Records(ge, "adminstracioncorporacionusuario", s, s.AdminstracionCorporacionUsuarios,
            r => r.IdAdminstracionCorporacionUsuario.ToString(), (r, id) => r.IdAdminstracionCorporacionUsuario = id, null);

        // The client posts the form name both in the path and as the JSON body; the path is used.
        ge.MapPost("LogUsuarioForma/{form}", (string form, ClaimsPrincipal user) =>
        {
            var log = new LogUsuarioForma { IdUsuario = user.UserId(), Forma = form, Fecha = DateTime.Now };
            lock (s)
            {
                log.IdLogUsuarioForma = s.Logs.Count + 1;
                s.Logs.Add(log);
            }
            Console.WriteLine($"LogUsuarioForma: usuario {log.IdUsuario} abrió {log.Forma} a las {log.Fecha:yyyy-MM-dd HH:mm:ss}");
            return Reply.Ok(true);
        });

        var menuFile = Path.Combine(app.Environment.ContentRootPath, "menu.json");
        if (!File.Exists(menuFile)) menuFile = Path.Combine(AppContext.BaseDirectory, "menu.json");
        var menu = JsonSerializer.Deserialize<List<MenuItem>>(File.ReadAllText(menuFile))!;
        app.MapGet("api/menuitem/GetWebMenu", () => Reply.Ok(menu)).RequireAuthorization();

        app.MapPost("api/Mail/sendMail", (SendMailModel mail, Mailer mailer) =>
        {
            try
            {
                mailer.Send(mail.To, mail.Subject, mail.Body);
                return Reply.Ok(true, "Correo enviado.");
            }
            catch (Exception e) when (e is FormatException or ArgumentException or System.Net.Mail.SmtpException)
            {
                return Reply.Fail<bool>("No se pudo enviar el correo.");
            }
        }).RequireAuthorization();
    }

    /// <summary>
    /// Maps the list/get/add/update/delete routes of one entity kept in rows. setId is given for
    /// int keys (a key of 0 gets the next free id); accessible, when given, adds GetRecordsAccessibleByUser.
    /// </summary>
    private static void Records<T>(RouteGroupBuilder ge, string entity, Store store, List<T> rows, Func<T, string> key,
        Action<T, int>? setId, Func<int, IEnumerable<T>>? accessible)
    {
        var group = ge.MapGroup(entity);
        List<T> All() => [.. rows];

        group.MapGet("", () => { lock (store) return Reply.Ok(All()); });

        if (accessible != null)
            group.MapGet("GetRecordsAccessibleByUser", (ClaimsPrincipal user) =>
            {
                lock (store) return Reply.Ok(accessible(user.UserId()).ToList());
            });

        group.MapGet("{id}", (string id) =>
        {
            lock (store) return Reply.Ok(rows.Where(r => key(r) == id).ToList());
        });

        // The body handlers are typed delegates: the route analyzer crashes on a lambda taking a type parameter.
        Func<T, IResult> add = record =>
        {
            lock (store)
            {
                if (setId != null && key(record) == "0")
                    setId(record, rows.Select(r => int.Parse(key(r))).DefaultIfEmpty().Max() + 1);
                if (rows.Any(r => key(r) == key(record)))
                    return Reply.Fail($"Ya existe un registro con la clave {key(record)}.", All());
                rows.Add(record);
                return Reply.Ok(All());
            }
        };
        group.MapPost("", add);

        Func<T, IResult> update = record =>
        {
            lock (store)
            {
                var i = rows.FindIndex(r => key(r) == key(record));
                if (i < 0) return Reply.Fail($"No existe un registro con la clave {key(record)}.", All());
                rows[i] = record;
                return Reply.Ok(All());
            }
        };
        group.MapPut("", update);

        group.MapDelete("{id}", (string id) =>
        {
            lock (store)
            {
                if (rows.RemoveAll(r => key(r) == id) == 0) return Reply.Fail($"No existe un registro con la clave {id}.", All());
                return Reply.Ok(All());
            }
        });
    }
}
