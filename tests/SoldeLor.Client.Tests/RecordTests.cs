/*
 * These tests drive the client's record services and pages against the in-process server, always
 * after SignIn so the calls carry a token. Each service keeps a Records list that its calls
 * refresh, and the tests read that list after each step. The server is one static instance for the
 * whole run, so codes come from fresh GUIDs to keep tests apart. Failed calls surface as
 * Exception, which the delete-then-retry steps rely on. The page tests read user and dashboard
 * data back from rendered markup and from the server's Store.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using SoldeLor.Client.Pages;
using SoldeLor.Client.Services.GE;
using SoldeLor.Client.Services.Notification;
using SoldeLor.Client.Shared;
using SoldeLor.Shared.GE;
using SoldeLor.Shared.Notification;
using Bunit.TestDoubles;

namespace SoldeLor.Client.Tests;

public class RecordTests
{
    /// <summary>
    /// Ten hex characters of a new GUID give a code that no other test's records will share on the
    /// shared server.
    /// </summary>
    static string Code() => Guid.NewGuid().ToString("N")[..10];

    /// <summary>
    /// Reads the NameIdentifier claim from the current authentication state; after SignIn it holds
    /// the account's numeric id, which the link records need.
    /// </summary>
    static async Task<int> UserId(ClientContext ctx) =>
        int.Parse((await ctx.Get<AuthenticationStateProvider>().GetAuthenticationStateAsync()).User.FindFirst(ClaimTypes.NameIdentifier)!.Value);

    [Fact]
    public async Task Corporacion_service_adds_reads_updates_lists_for_the_user_and_deletes()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        var service = ctx.Get<ICorporacionService>();
        string code = Code();
        await service.AddRecord(new Corporacion { CodigoCorporacion = code, Nombre = "Norte" });
        await service.UpdateRecord(new Corporacion { CodigoCorporacion = code, Nombre = "Sur" });
        // After GetRecord the list holds only that record, so Single checks that the update to
        // "Sur" was saved on the server.
        await service.GetRecord(code);
        Assert.Equal("Sur", Assert.Single(service.Records).Nombre);

        // Linking the signed-in user to the new code is what puts it in the accessible list; a
        // fresh account has no other links, so exactly one is expected.
        await ctx.Get<ICorporacionUsuarioService>().AddRecord(new CorporacionUsuario { IdUsuario = await UserId(ctx), CodigoCorporacion = code });
        await service.GetRecordsAccessibleByUser();
        Assert.Equal(code, Assert.Single(service.Records).CodigoCorporacion);

        await service.DeleteRecord(code);
        Assert.DoesNotContain(service.Records, r => r.CodigoCorporacion == code);
        // Once the record is gone, both updating and deleting it must throw.
        await Assert.ThrowsAsync<Exception>(() => service.UpdateRecord(new Corporacion { CodigoCorporacion = code, Nombre = "Sur" }));
        await Assert.ThrowsAsync<Exception>(() => service.DeleteRecord(code));
    }

    [Fact]
    public async Task Empresa_service_adds_reads_updates_lists_for_the_user_and_deletes()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        var service = ctx.Get<IEmpresaService>();
        string code = Code();
        await service.AddRecord(new Empresa { CodigoEmpresa = code, Nombre = "Uno" });
        await service.UpdateRecord(new Empresa { CodigoEmpresa = code, Nombre = "Dos" });
        await service.GetRecord(code);
        Assert.Equal("Dos", Assert.Single(service.Records).Nombre);

        await ctx.Get<IEmpresaUsuarioService>().AddRecord(new EmpresaUsuario { IdUsuario = await UserId(ctx), CodigoEmpresa = code });
        await service.GetRecordsAccessibleByUser();
        Assert.Equal(code, Assert.Single(service.Records).CodigoEmpresa);

        await service.DeleteRecord(code);
        Assert.DoesNotContain(service.Records, r => r.CodigoEmpresa == code);
        await Assert.ThrowsAsync<Exception>(() => service.UpdateRecord(new Empresa { CodigoEmpresa = code, Nombre = "Dos" }));
        await Assert.ThrowsAsync<Exception>(() => service.DeleteRecord(code));
    }

    [Fact]
    public async Task CorporacionUsuario_service_lists_only_the_signed_in_users_links()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        int me = await UserId(ctx);
        var service = ctx.Get<ICorporacionUsuarioService>();
        await service.AddRecord(new CorporacionUsuario { IdUsuario = me, CodigoCorporacion = "A" });
        // A link for a different user id, which must not appear in the signed-in user's list.
        await service.AddRecord(new CorporacionUsuario { IdUsuario = me + 1000, CodigoCorporacion = "B" });
        // Right after the adds, Records still holds both links, so the id is taken from the one
        // for this user.
        int id = service.Records.Single(r => r.IdUsuario == me).IdCorporacionUsuario;
        await service.UpdateRecord(new CorporacionUsuario { IdCorporacionUsuario = id, IdUsuario = me, CodigoCorporacion = "C" });

        // Only the updated link for this user comes back, with "C" in place of "A", and the other
        // user's "B" is left out.
        await service.GetRecordsAccessibleByUser();
        Assert.Equal("C", Assert.Single(service.Records).CodigoCorporacion);
        await service.GetRecord(id);
        Assert.Equal(id, Assert.Single(service.Records).IdCorporacionUsuario);

        await service.DeleteRecord(id);
        Assert.DoesNotContain(service.Records, r => r.IdCorporacionUsuario == id);
        await Assert.ThrowsAsync<Exception>(() => service.UpdateRecord(new CorporacionUsuario { IdCorporacionUsuario = id, IdUsuario = me, CodigoCorporacion = "C" }));
        await Assert.ThrowsAsync<Exception>(() => service.DeleteRecord(id));
    }

    [Fact]
    public async Task EmpresaUsuario_service_lists_only_the_signed_in_users_links()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        int me = await UserId(ctx);
        var service = ctx.Get<IEmpresaUsuarioService>();
        await service.AddRecord(new EmpresaUsuario { IdUsuario = me, CodigoEmpresa = "A" });
        await service.AddRecord(new EmpresaUsuario { IdUsuario = me + 1000, CodigoEmpresa = "B" });
        int id = service.Records.Single(r => r.IdUsuario == me).IdEmpresaUsuario;
        await service.UpdateRecord(new EmpresaUsuario { IdEmpresaUsuario = id, IdUsuario = me, CodigoEmpresa = "C" });

        await service.GetRecordsAccessibleByUser();
        Assert.Equal("C", Assert.Single(service.Records).CodigoEmpresa);
        await service.GetRecord(id);
        Assert.Equal(id, Assert.Single(service.Records).IdEmpresaUsuario);

        await service.DeleteRecord(id);
        Assert.DoesNotContain(service.Records, r => r.IdEmpresaUsuario == id);
        await Assert.ThrowsAsync<Exception>(() => service.UpdateRecord(new EmpresaUsuario { IdEmpresaUsuario = id, IdUsuario = me, CodigoEmpresa = "C" }));
        await Assert.ThrowsAsync<Exception>(() => service.DeleteRecord(id));
    }

    [Fact]
    public async Task AdminstracionCorporacionUsuario_service_adds_reads_updates_and_deletes()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        var service = ctx.Get<IAdminstracionCorporacionUsuarioService>();
        await service.AddRecord(new AdminstracionCorporacionUsuario { IdUsuario = 7, CodigoCorporacion = "A" });
        // The largest id in Records is treated as the record just added.
        int id = service.Records.Max(r => r.IdAdminstracionCorporacionUsuario);
        await service.UpdateRecord(new AdminstracionCorporacionUsuario { IdAdminstracionCorporacionUsuario = id, IdUsuario = 7, CodigoCorporacion = "B" });
        await service.GetRecord(id);
        Assert.Equal("B", Assert.Single(service.Records).CodigoCorporacion);

        await service.DeleteRecord(id);
        Assert.DoesNotContain(service.Records, r => r.IdAdminstracionCorporacionUsuario == id);
        await Assert.ThrowsAsync<Exception>(() => service.UpdateRecord(new AdminstracionCorporacionUsuario { IdAdminstracionCorporacionUsuario = id, IdUsuario = 7, CodigoCorporacion = "B" }));
        await Assert.ThrowsAsync<Exception>(() => service.DeleteRecord(id));
    }

    [Fact]
    public async Task A_refused_add_throws_the_servers_message_and_keeps_the_list()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        var service = ctx.Get<ICorporacionService>();
        string code = Code();
        await service.AddRecord(new Corporacion { CodigoCorporacion = code, Nombre = "Norte" });
        // Keeps the list reference so the refused add can be checked against it.
        var before = service.Records;

        var error = await Assert.ThrowsAsync<Exception>(() => service.AddRecord(new Corporacion { CodigoCorporacion = code, Nombre = "Otra" }));
        // Adding the same code twice is refused, and the server's message, which names the code,
        // becomes the exception text.
        Assert.Contains(code, error.Message);
        // Same, not Equal: a failed add must leave the very same list object in place, not a
        // rebuilt copy.
        Assert.Same(before, service.Records);
    }

    [Fact]
    public async Task SendEmail_writes_the_mail_into_the_pickup_folder()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        string to = ClientContext.NewEmail();

        var result = await ctx.Get<IMailService>().SendEmail(new SendMailModel { To = to, Subject = "Aviso", Body = "Hola" });

        Assert.True(result.Success);
        // Every file in the mail folder is searched, because the file name of the new mail is not
        // known.
        Assert.Contains(Directory.GetFiles(ClientContext.Server.MailFolder), f => File.ReadAllText(f).Contains(to));
    }

    [Fact]
    public async Task NavMenu_shows_the_menu_tree_and_filters_after_two_letters()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        var cut = ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<NavMenu>());
        cut.WaitForAssertion(() => Assert.Contains("Ventas", cut.Markup));
        Assert.Contains(cut.FindAll("a"), a => a.GetAttribute("href") == "Tableros/1");

        // With a single letter the full tree stays, so "Administración" is still shown.
        cut.Find("input[type=search]").Input("v");
        Assert.Contains("Administración", cut.Markup);
        // With "ven" the filter applies: "Ventas" and its "Tableros" entry remain while
        // "Administración" drops out.
        cut.Find("input[type=search]").Input("ven");
        Assert.Contains("Ventas", cut.Markup);
        Assert.Contains("Tableros", cut.Markup);
        Assert.DoesNotContain("Administración", cut.Markup);
    }

    [Fact]
    public async Task Dashboard_passes_the_id_and_user_logs_the_visit_and_reloads_on_a_new_id()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        int me = await UserId(ctx);
        // The server's Store is resolved from its own container so the test can see the visit logs
        // the dashboard writes.
        var store = ClientContext.Server.Services.GetRequiredService<Stubs.Server.Store>();
        var cut = ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<Dashboard>(d => d.Add(x => x.id_tablero, "12")));

        // The state text is JSON of the dashboard parameters, and P_ID_USUARIO must carry the
        // signed-in user's id.
        cut.WaitForAssertion(() => Assert.Contains("\"Name\":\"P_ID_USUARIO\",\"Type\":\"System.Int32\",\"Value\":" + me, cut.Find(".dashboard-state").TextContent));
        Assert.Equal("12", cut.Find(".dashboard-id").TextContent);
        cut.WaitForAssertion(() => Assert.Contains(store.Logs, l => l.IdUsuario == me && l.Forma == "12"));

        var nav = ctx.Get<NavigationManager>();
        nav.NavigateTo("Tableros/13");
        // Re-rendering with the new id after navigating makes the page react to the change.
        cut.FindComponent<Dashboard>().Render(d => d.Add(x => x.id_tablero, "13"));
        // The newest history entry must have ForceLoad set, meaning a new id triggers a full
        // reload instead of an in-place update.
        Assert.True(((BunitNavigationManager)nav).History.First().Options.ForceLoad);
    }

    [Fact]
    public async Task Test_page_hands_the_dashboard_Parameter1_equal_to_3()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        var cut = ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<Test>(t => t.Add(x => x.id_tablero, "4")));

        cut.WaitForAssertion(() => Assert.Equal("4", cut.Find(".dashboard-id").TextContent));
        // The Test page passes the id it was given and also a Parameter1 of 3.
        Assert.Contains("\"Name\":\"Parameter1\",\"Type\":\"System.Int32\",\"Value\":3", cut.Find(".dashboard-state").TextContent);
    }
}
