/*
 * Renders the login page: an email and password form validated by data annotations, with an error
 * paragraph below it. OnInitialized takes an optional returnUrl from the query string and keeps it
 * only when it resolves under the app's base URI. A valid submit calls the auth service; on
 * success the returned token is stored in local storage under "authToken", the authentication
 * state provider is asked for the state again, and the browser navigates to returnUrl. A failed
 * login shows the service's message, while failed validation shows a fixed credentials message.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using SoldeLor.Client.Services.AuthService;
using SoldeLor.Shared.GE.DTO;

namespace SoldeLor.Client.Pages
{
    [Route("/login")]
    public class Login : ComponentBase
    {
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private ILocalStorageService LocalStorage { get; set; }

        [Inject]
        private IAuthService AuthService { get; set; }

        /// <summary>
        /// Empty by default, which makes the post-login navigation go to the app root.
        /// </summary>
        private string returnUrl = string.Empty;
        /// <summary>
        /// Rendered in the paragraph below the card; cleared on a successful login.
        /// </summary>
        private string errorMessage = string.Empty;
        /// <summary>
        /// Form model whose Email and Password are two-way bound to the text boxes.
        /// </summary>
        private UserLogin Data { get; set; } = new UserLogin();

        /// <summary>
        /// Sequence numbers are fixed per source position so the renderer can diff trees; a new
        /// element needs its own number rather than a reused or reordered one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-50");
            builder.OpenComponent<EditForm>(2);
            builder.AddAttribute(3, "Model", Data);
            builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            builder.AddAttribute(5, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
            builder.AddAttribute(6, "ChildContent", new RenderFragment<EditContext>(editContext => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(7);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(8, "div");
                formBuilder.AddAttribute(9, "class", "card-header text-center py-3");
                formBuilder.OpenElement(10, "h4");
                formBuilder.AddContent(11, "Bienvenido a ");
                formBuilder.AddContent(12, "DALVOLIN - Tableros Analíticos");
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(13, "div");
                formBuilder.AddAttribute(14, "class", "card-body");
                formBuilder.OpenComponent<DxFormLayout>(15);
                formBuilder.AddAttribute(16, "ChildContent", new RenderFragment(layoutBuilder =>
                {
                    layoutBuilder.OpenComponent<DxFormLayoutItem>(17);
                    layoutBuilder.AddAttribute(18, "ColSpanMd", 12);
                    layoutBuilder.AddAttribute(19, "Template", new RenderFragment<object>(emailItem => itemBuilder =>
                    {
                        // Shared by the text box and its ValidationMessage so that Email errors
                        // appear under this field.
                        Expression<Func<string>> emailField = () => Data.Email;

                        itemBuilder.OpenComponent<DxTextBox>(20);
                        itemBuilder.AddAttribute(21, "NullText", "Correo electrónico");
                        itemBuilder.AddAttribute(22, "autocomplete", "on");
                        itemBuilder.AddAttribute(23, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Never);
                        itemBuilder.AddAttribute(24, "Text", Data.Email);
                        itemBuilder.AddAttribute(25, "TextChanged", EventCallback.Factory.Create<string>(this, value => Data.Email = value));
                        itemBuilder.AddAttribute(26, "TextExpression", emailField);
                        itemBuilder.CloseComponent();

                        itemBuilder.OpenElement(27, "div");
                        itemBuilder.AddAttribute(28, "class", "text-danger");
                        itemBuilder.OpenComponent<ValidationMessage<string>>(29);
                        itemBuilder.AddAttribute(30, "For", emailField);
                        itemBuilder.CloseComponent();
                        itemBuilder.CloseElement();
                    }));
                    layoutBuilder.CloseComponent();

                    layoutBuilder.OpenComponent<DxFormLayoutItem>(31);
                    layoutBuilder.AddAttribute(32, "ColSpanMd", 12);
                    layoutBuilder.AddAttribute(33, "Template", new RenderFragment<object>(passwordItem => itemBuilder =>
                    {
                        // Shared by the password box and its ValidationMessage so that Password
                        // errors appear under this field.
                        Expression<Func<string>> passwordField = () => Data.Password;

                        itemBuilder.OpenComponent<DxTextBox>(34);
                        itemBuilder.AddAttribute(35, "NullText", "Contraseña");
                        // Masks the typed characters; the value is still bound to Data.Password.
                        itemBuilder.AddAttribute(36, "Password", true);
                        itemBuilder.AddAttribute(37, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Never);
                        itemBuilder.AddAttribute(38, "Text", Data.Password);
                        itemBuilder.AddAttribute(39, "TextChanged", EventCallback.Factory.Create<string>(this, value => Data.Password = value));
                        itemBuilder.AddAttribute(40, "TextExpression", passwordField);
                        itemBuilder.CloseComponent();

                        itemBuilder.OpenElement(41, "div");
                        itemBuilder.AddAttribute(42, "class", "text-danger");
                        itemBuilder.OpenComponent<ValidationMessage<string>>(43);
                        itemBuilder.AddAttribute(44, "For", passwordField);
                        itemBuilder.CloseComponent();
                        itemBuilder.CloseElement();
                    }));
                    layoutBuilder.CloseComponent();

                    layoutBuilder.OpenComponent<DxFormLayoutItem>(45);
                    layoutBuilder.AddAttribute(46, "ColSpanMd", 12);
                    layoutBuilder.AddAttribute(47, "Template", new RenderFragment<object>(buttonItem => itemBuilder =>
                    {
                        itemBuilder.OpenComponent<DxButton>(48);
                        itemBuilder.AddAttribute(49, "CssClass", "w-100");
                        itemBuilder.AddAttribute(50, "Text", "Login");
                        itemBuilder.AddAttribute(51, "RenderStyle", ButtonRenderStyle.Primary);
                        // Submits the EditForm, so validation decides between HandleSubmit and
                        // HandleInvalidSubmit.
                        itemBuilder.AddAttribute(52, "SubmitFormOnClick", true);
                        itemBuilder.CloseComponent();
                    }));
                    layoutBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(53, "p");
            builder.AddAttribute(54, "class", "text-danger");
            builder.AddContent(55, errorMessage);
            builder.CloseElement();
        }

        /// <summary>
        /// Runs before the first render, so returnUrl is settled before any submit. For
        /// "/login?returnUrl=reports" it reads "reports", and IsLocalUrl then decides whether to
        /// keep it.
        /// </summary>
        protected override void OnInitialized()
        {
            var uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
            if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("returnUrl", out var url) && IsLocalUrl(url))
            {
                returnUrl = url;
            }
        }

        /// <summary>
        /// Resolves url against the base URI and accepts it only if the absolute result starts with
        /// the base URI, ignoring case. A relative path such as "reports" lands under the base and
        /// passes; an absolute URL on another host, or a path climbing above the base path, does
        /// not start with it and fails.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            // Null or empty counts as local, which leaves returnUrl empty and the app root as the
            // target.
            if (string.IsNullOrEmpty(url))
            {
                return true;
            }

            var baseUri = NavigationManager.BaseUri;
            // When url is already absolute, the base is ignored and target is url itself, so the
            // prefix check below decides.
            if (!Uri.TryCreate(new Uri(baseUri), url, out var target))
            {
                return false;
            }

            return target.AbsoluteUri.StartsWith(baseUri, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Clears any shown error before leaving for the registration route.
        /// </summary>
        private void GotoRegistrationFormClick()
        {
            errorMessage = "";
            NavigationManager.NavigateTo("/register", false, false);
        }

        private async Task HandleSubmit()
        {
            var result = await AuthService.Login(Data);

            if (result.Success)
            {
                errorMessage = string.Empty;

                // result.Data is stored as the token before the authentication state is requested
                // again; the returned state is discarded.
                await LocalStorage.SetItemAsync("authToken", result.Data);
                await AuthenticationStateProvider.GetAuthenticationStateAsync();

                // Client-side navigation to the checked return URL; an empty value resolves to the
                // base URI.
                NavigationManager.NavigateTo(returnUrl, false, false);
            }
            else
            {
                // On failure the service's message is shown and the user stays on the page.
                errorMessage = result.Message;
            }
        }

        private void HandleInvalidSubmit()
        {
            // Shown for any validation failure, including an empty field, not only for wrong
            // credentials.
            errorMessage = "Sus credenciales no son correctas. Valídelas y vuelva a intentarlo.";
        }
    }
}
