/*
 * Starts the WebAssembly client. It mounts App at #app and HeadOutlet after the head, and
 * registers one HttpClient rooted at the host's base address. It then adds the app's own services
 * through AddServices, and only then builds and runs the host.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using SoldeLor.Client.Auth;
using SoldeLor.Client.Services.AuthService;
using SoldeLor.Client.Services.GE;
using SoldeLor.Client.Services.Notification;

namespace SoldeLor.Client;

public class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        // In a WebAssembly app a scoped service lives as long as the app, so this one HttpClient
        // is shared by CustomAuthStateProvider and every service below. That is why the bearer
        // header the provider sets or clears applies to all their requests.
        builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
        AddServices(builder.Services);

        await builder.Build().RunAsync();
    }

    /// <summary>Everything the pages inject, beside the HttpClient that the host supplies.</summary>
    public static void AddServices(IServiceCollection services)
    {
        services.AddBlazoredLocalStorage();
        services.AddAuthorizationCore();
        // Registered under the AuthenticationStateProvider base type so that anything asking for
        // the authentication state gets this class. Its constructor needs the local storage
        // service added two lines up and the HttpClient from Main.
        services.AddScoped<AuthenticationStateProvider, CustomAuthStateProvider>();
        services.AddScoped<IAuthService, AuthService>();
        services.AddScoped<ICorporacionService, CorporacionService>();
        services.AddScoped<IEmpresaService, EmpresaService>();
        services.AddScoped<ICorporacionUsuarioService, CorporacionUsuarioService>();
        services.AddScoped<IEmpresaUsuarioService, EmpresaUsuarioService>();
        services.AddScoped<IAdminstracionCorporacionUsuarioService, AdminstracionCorporacionUsuarioService>();
        services.AddScoped<ILogUsuarioFormaService, LogUsuarioFormaService>();
        services.AddScoped<IMenuItemService, MenuItemService>();
        services.AddScoped<IMailService, MailService>();
    }
}
