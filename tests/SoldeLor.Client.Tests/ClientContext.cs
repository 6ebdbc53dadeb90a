// Test helper: a bUnit context holding the services that the client's Program registers, its
// HttpClient talking to the stand-in server in-process, and local storage kept in memory.
using System.Text.RegularExpressions;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using SoldeLor.Client.Services.AuthService;
using SoldeLor.Shared.GE.DTO;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoldeLor.Client.Tests;

public class StubServer : WebApplicationFactory<global::Program>
{
    public string MailFolder { get; } = Directory.CreateTempSubdirectory("soldelor-mail").FullName;

    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.UseSetting("Mail:PickupDirectory", MailFolder);
}

public class ClientContext : BunitContext
{
    public static readonly StubServer Server = new();

    public MemoryLocalStorage Storage { get; } = new();

    static ClientContext() => DefaultWaitTimeout = TimeSpan.FromSeconds(10);

    public ClientContext()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.RemoveAll<IAuthorizationService>(); // bUnit's placeholder would shadow the real one
        Program.AddServices(Services);
        Services.AddSingleton<ILocalStorageService>(Storage);
        Services.AddSingleton(Server.CreateClient());
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>The newest link of the given kind (verify, reset-password) mailed to the address.</summary>
    public static string MailedLink(string email, string kind)
    {
        var mail = new DirectoryInfo(Server.MailFolder).GetFiles("*.eml").OrderByDescending(f => f.LastWriteTimeUtc)
            .Select(f => File.ReadAllText(f.FullName).Replace("=\r\n", "").Replace("=3D", "="))
            .First(text => text.Contains(email, StringComparison.OrdinalIgnoreCase) && text.Contains("/" + kind + "/"));
        return Regex.Match(mail, $@"http://localhost/{kind}/[A-Za-z0-9_\-]+").Value;
    }

    public static string NewEmail() => $"u{Guid.NewGuid():N}@example.com";

    /// <summary>Registers an account through the client's AuthService and, unless told not to, verifies it.</summary>
    public async Task<string> CreateAccount(string password = "Secreta1", bool verified = true)
    {
        string email = NewEmail();
        var auth = Get<IAuthService>();
        await auth.Register(new UserRegister { Email = email, Password = password, ConfirmPassword = password, URL = "http://localhost/" });
        if (verified)
            await auth.Verify(MailedLink(email, "verify").Split('/').Last());
        return email;
    }

    /// <summary>Signs in as Login does: the token goes to local storage, then the provider is asked.</summary>
    public async Task<string> SignIn(string password = "Secreta1")
    {
        string email = await CreateAccount(password);
        var token = await Get<IAuthService>().Login(new UserLogin { Email = email, Password = password });
        await Storage.SetItemAsync("authToken", token.Data);
        await Get<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        return email;
    }
}
