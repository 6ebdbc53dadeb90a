/*
 * Tests the client's account pages with bUnit: register, verify, login, log out, forgot, reset,
 * change and assign password. Each test builds its own ClientContext, fills fields by placeholder
 * and submits forms as a user would. Results are checked through the rendered markup, the
 * NavigationManager URI, what ctx.Storage holds under authToken, and whether a login through
 * IAuthService now succeeds. Verify and reset links are read back from the server's mails with
 * ClientContext.MailedLink, and the link's last path segment is the token that Verify and
 * ResetPassword are given. Accounts come from NewEmail, CreateAccount or SignIn, and the tests
 * then log in with Secreta1.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using SoldeLor.Client.Pages;
using SoldeLor.Client.Services.AuthService;
using SoldeLor.Client.Shared;
using SoldeLor.Shared.GE.DTO;

namespace SoldeLor.Client.Tests;

public class AccountTests
{
    static void Type<T>(IRenderedComponent<T> cut, string placeholder, string text) where T : IComponent =>
        cut.Find($"input[placeholder='{placeholder}']").Change(text);

    /// <summary>
    /// Clicks the first button whose entire text is Aceptar. First throws if there is none, which
    /// fails the test.
    /// </summary>
    static void Accept<T>(IRenderedComponent<T> cut) where T : IComponent =>
        cut.FindAll("button").First(b => b.TextContent == "Aceptar").Click();

    /// <summary>
    /// Logs in through IAuthService instead of a page and keeps only Success, so a test can check
    /// which password an account now accepts without rendering anything. A faulted login rethrows
    /// through t.Result.
    /// </summary>
    static Task<bool> CanLogIn(ClientContext ctx, string email, string password) =>
        ctx.Get<IAuthService>().Login(new UserLogin { Email = email, Password = password }).ContinueWith(t => t.Result.Success);

    /// <summary>
    /// The password is always Secreta1 and only the confirmation varies, so any other confirmation
    /// makes the pair mismatch.
    /// </summary>
    static void SubmitRegistration(IRenderedComponent<Register> cut, string email, string confirmation)
    {
        Type(cut, "Correo electrónico", email);
        Type(cut, "Contraseña", "Secreta1");
        Type(cut, "Confirmación de contraseña", confirmation);
        cut.Find("form").Submit();
    }

    static IRenderedComponent<App> RenderApp(ClientContext ctx, string uri)
    {
        ctx.Get<NavigationManager>().NavigateTo(uri);
        return ctx.Render<App>();
    }

    [Fact]
    public void Register_mails_a_verify_link_and_the_popup_leads_to_login()
    {
        using var ctx = new ClientContext();
        var cut = ctx.Render<Register>();
        string email = ClientContext.NewEmail();
        SubmitRegistration(cut, email, "Secreta1");

        // WaitForAssertion retries on each rerender, because the server's reply arrives
        // asynchronously.
        cut.WaitForAssertion(() => Assert.Contains("Su cuenta ha sido creada.", cut.Markup));
        Assert.StartsWith("http://localhost/verify/", ClientContext.MailedLink(email, "verify"));
        Accept(cut);
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/login", ctx.Get<NavigationManager>().Uri));
    }

    [Fact]
    public void Register_with_a_mismatched_confirmation_shows_the_rule_and_calls_no_server()
    {
        using var ctx = new ClientContext();
        var cut = ctx.Render<Register>();
        string email = ClientContext.NewEmail();
        SubmitRegistration(cut, email, "Otra");

        // This is checked without waiting because the mismatch is shown on submit, before any
        // request could return.
        Assert.Contains("Las contraseñas no coinciden.", cut.Markup);
        Assert.Contains("Ha sucedido un error.", cut.Markup);
        // The email is fresh, so any mail file containing it would mean a registration reached the
        // server.
        Assert.DoesNotContain(Directory.GetFiles(ClientContext.Server.MailFolder), f => File.ReadAllText(f).Contains(email));
    }

    [Fact]
    public async Task Register_with_a_taken_email_shows_the_servers_reason()
    {
        using var ctx = new ClientContext();
        // CreateAccount returns the email of an account that already exists, so registering it
        // again must be refused.
        string email = await ctx.CreateAccount();
        var cut = ctx.Render<Register>();
        SubmitRegistration(cut, email, "Secreta1");

        // The page shows the reason the server gave, not fixed text.
        cut.WaitForAssertion(() => Assert.Contains("El usuario ya existe.", cut.Markup));
    }

    [Fact]
    public async Task Verify_accepts_a_token_once()
    {
        using var ctx = new ClientContext();
        // The account is left unverified so its verify link is still unused.
        string email = await ctx.CreateAccount(verified: false);
        string token = ClientContext.MailedLink(email, "verify").Split('/').Last();
        // The login is refused before verification, even with the right password.
        Assert.False(await CanLogIn(ctx, email, "Secreta1"));

        var cut = ctx.Render<Verify>(p => p.Add(x => x.token, token));
        cut.WaitForAssertion(() => Assert.Contains("Su cuenta ha sido verificada.", cut.Markup));
        Assert.True(await CanLogIn(ctx, email, "Secreta1"));

        // A second use of the same token fails because the token is spent after the first
        // verification, and the page shows its failure text.
        var again = ctx.Render<Verify>(p => p.Add(x => x.token, token));
        again.WaitForAssertion(() => Assert.Contains("Su cuenta no pudo ser verificada.", again.Markup));
    }

    [Fact]
    public async Task Login_stores_the_token_greets_the_user_and_follows_a_local_returnUrl()
    {
        using var ctx = new ClientContext();
        string email = await ctx.CreateAccount();
        var cut = RenderApp(ctx, "login?returnUrl=Admin/changepassword");
        Type(cut, "Correo electrónico", email);
        Type(cut, "Contraseña", "Secreta1");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal("http://localhost/Admin/changepassword", ctx.Get<NavigationManager>().Uri));
        // The greeting shows the email as the user's name, which means App rerendered with the new
        // authentication state.
        Assert.Contains($"Hola, {email}!", cut.Markup);
        Assert.True(ctx.Storage.Items.ContainsKey("authToken"));
    }

    /// <summary>
    /// Both values point to another host: one is an absolute URL and the other is
    /// protocol-relative, which browsers read as another host on the same scheme. In either case
    /// the login must land on the app root.
    /// </summary>
    [Theory]
    [InlineData("https://elsewhere.example.com/steal")]
    [InlineData("//elsewhere.example.com/steal")]
    public async Task Login_ignores_a_returnUrl_outside_the_app(string returnUrl)
    {
        using var ctx = new ClientContext();
        string email = await ctx.CreateAccount();
        // The value is escaped so the whole URL, including its colon and slashes, arrives as a
        // single query value.
        var cut = RenderApp(ctx, "login?returnUrl=" + Uri.EscapeDataString(returnUrl));
        Type(cut, "Correo electrónico", email);
        Type(cut, "Contraseña", "Secreta1");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", ctx.Get<NavigationManager>().Uri));
    }

    [Theory]
    [InlineData(true, "Otra1", "Contraseña incorrecta.")]
    [InlineData(false, "Secreta1", "Su cuenta no ha sido verificada.")]
    public async Task Login_refusal_shows_the_server_message_and_stores_nothing(bool verified, string password, string message)
    {
        using var ctx = new ClientContext();
        string email = await ctx.CreateAccount(verified: verified);
        var cut = ctx.Render<Login>();
        Type(cut, "Correo electrónico", email);
        Type(cut, "Contraseña", password);
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(message, cut.Markup));
        // A refusal stores nothing at all, not merely no authToken.
        Assert.Empty(ctx.Storage.Items);
    }

    [Fact]
    public async Task Header_log_out_removes_the_token_and_shows_the_guest_links()
    {
        using var ctx = new ClientContext();
        string email = await ctx.SignIn();
        var cut = RenderApp(ctx, "/");
        cut.WaitForAssertion(() => Assert.Contains($"Hola, {email}!", cut.Markup));

        // This is the log out button in App's header, matched on its exact text.
        cut.FindAll("button").First(b => b.TextContent == "Log out").Click();

        // The guest view is recognised by its register link.
        cut.WaitForAssertion(() => Assert.Contains("href=\"register\"", cut.Markup));
        Assert.DoesNotContain("Hola,", cut.Markup);
        Assert.False(ctx.Storage.Items.ContainsKey("authToken"));
    }

    [Fact]
    public async Task LoginDisplay_log_out_removes_the_token_and_shows_the_guest_links()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        // Rendered on its own, LoginDisplay gets its authentication state from this
        // CascadingAuthenticationState instead of from App.
        var cut = ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<LoginDisplay>());
        cut.WaitForAssertion(() => Assert.Contains("Hola,", cut.Markup));

        // Find takes the first button, which is log out while the user is signed in.
        cut.Find("button").Click();

        cut.WaitForAssertion(() => Assert.Contains("Log in", cut.Markup));
        Assert.False(ctx.Storage.Items.ContainsKey("authToken"));
    }

    [Fact]
    public async Task Forgot_password_mails_a_reset_link_that_sets_a_new_password_once()
    {
        using var ctx = new ClientContext();
        string email = await ctx.CreateAccount();
        var forgot = ctx.Render<ForgotPassword>();
        Type(forgot, "Correo electrónico", email);
        forgot.Find("form").Submit();
        forgot.WaitForAssertion(() => Assert.Contains("Se ha enviado un correo", forgot.Markup));

        // The reset token comes from the mail that the forgot-password form triggered.
        string token = ClientContext.MailedLink(email, "reset-password").Split('/').Last();
        var reset = ctx.Render<ResetPassword>(p => p.Add(x => x.token, token));
        Type(reset, "Contraseña", "Nueva123");
        Type(reset, "Confirmación de contraseña", "Nueva123");
        reset.Find("form").Submit();
        reset.WaitForAssertion(() => Assert.Contains("Su contraseña ha sido actualizada.", reset.Markup));
        Assert.True(await CanLogIn(ctx, email, "Nueva123"));
        // After the reset, the old password no longer works.
        Assert.False(await CanLogIn(ctx, email, "Secreta1"));

        // Submitting the same form again reuses the spent token, which is now refused.
        reset.Find("form").Submit();
        reset.WaitForAssertion(() => Assert.Contains("No se pudo actualizar su contraseña.", reset.Markup));
    }

    [Fact]
    public async Task Change_password_checks_the_old_one_then_sets_the_new_one()
    {
        using var ctx = new ClientContext();
        string email = await ctx.SignIn();
        var cut = RenderApp(ctx, "Admin/changepassword");
        cut.WaitForAssertion(() => Assert.Contains("Cambio de contraseña", cut.Markup));
        // The new password and its confirmation stay in the form for the second submit, which only
        // corrects the old password.
        Type(cut, "Contraseña anterior", "Equivocada");
        Type(cut, "Nueva contraseña", "Nueva123");
        Type(cut, "Confirmación de nueva contraseña", "Nueva123");
        cut.Find("form").Submit();
        // The refusal is read from p.text-danger and matched on the word incorrecta alone.
        cut.WaitForAssertion(() => Assert.Contains("incorrecta", cut.Find("p.text-danger").TextContent));

        Type(cut, "Contraseña anterior", "Secreta1");
        cut.Find("form").Submit();
        // A successful change returns to the app root.
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", ctx.Get<NavigationManager>().Uri));
        Assert.True(await CanLogIn(ctx, email, "Nueva123"));
    }

    [Fact]
    public async Task Assign_password_updates_the_signed_in_account()
    {
        using var ctx = new ClientContext();
        string email = await ctx.SignIn();
        var cut = RenderApp(ctx, "assign-password/");
        cut.WaitForAssertion(() => Assert.Contains("Asignación de contraseña", cut.Markup));
        // The email typed is the signed-in account's own, while the next test types another
        // account's email.
        Type(cut, "Correo electrónico", email);
        Type(cut, "Contraseña", "Nueva123");
        Type(cut, "Confirmación de contraseña", "Nueva123");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("La contraseña ha sido actualizada.", cut.Markup));
        Assert.True(await CanLogIn(ctx, email, "Nueva123"));
    }

    [Fact]
    public async Task Assign_password_refuses_another_account_and_guests()
    {
        using var ctx = new ClientContext();
        // Rendered before any sign-in, so the page refuses the guest.
        var guest = RenderApp(ctx, "assign-password/");
        guest.WaitForAssertion(() => Assert.Contains("No está autorizado", guest.Markup));

        // other is created but is not the account signed in below, so typing its email asks to set
        // someone else's password.
        string other = await ctx.CreateAccount();
        await ctx.SignIn();
        var cut = RenderApp(ctx, "assign-password/");
        cut.WaitForAssertion(() => Assert.Contains("Asignación de contraseña", cut.Markup));
        Type(cut, "Correo electrónico", other);
        Type(cut, "Contraseña", "Nueva123");
        Type(cut, "Confirmación de contraseña", "Nueva123");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("No se pudo actualizar su contraseña.", cut.Markup));
        // other still refuses the new password, so its own password was left unchanged.
        Assert.False(await CanLogIn(ctx, other, "Nueva123"));
    }
}
