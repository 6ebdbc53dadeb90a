/*
 * Shows a greeting with the user's name and a log-out button when the cascading authentication
 * state holds an authorized user, and log-in and register links otherwise. Log-out removes the
 * stored token, queries the authentication state provider and then returns to the app root.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using Blazored.LocalStorage;

namespace SoldeLor.Client.Shared
{
    public class LoginDisplay : ComponentBase
    {
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        private ILocalStorageService LocalStorage { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
            {
                authorizedBuilder.OpenElement(2, "a");
                authorizedBuilder.AddAttribute(3, "href", "authentication/profile");
                authorizedBuilder.AddContent(4, "Hola, ");
                // Identity or Name can be null; the null-conditional keeps rendering, and the
                // greeting then reads "Hola, !".
                authorizedBuilder.AddContent(5, context.User.Identity?.Name);
                authorizedBuilder.AddContent(6, "!");
                authorizedBuilder.CloseElement();
                authorizedBuilder.AddMarkupContent(7, "\r\n        ");
                authorizedBuilder.OpenElement(8, "button");
                authorizedBuilder.AddAttribute(9, "class", "nav-link btn btn-link");
                // The callback is bound to this component, so it re-renders once LogOut's task
                // completes.
                authorizedBuilder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LogOut));
                authorizedBuilder.AddContent(11, "Log out");
                authorizedBuilder.CloseElement();
            }));
            builder.AddAttribute(12, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorizedBuilder =>
            {
                notAuthorizedBuilder.AddMarkupContent(13, "<a href=\"login\">Log in</a>\r\n        ");
                notAuthorizedBuilder.AddMarkupContent(14, "<a href=\"register\">Register</a>");
            }));
            builder.CloseComponent();
        }

        private async Task LogOut(MouseEventArgs args)
        {
            // Order matters here: the token is removed before the provider is asked for the state,
            // and navigation happens last.
            await LocalStorage.RemoveItemAsync("authToken");
            await AuthenticationStateProvider.GetAuthenticationStateAsync();

            // forceLoad false keeps this a client-side move to the base URI without reloading the
            // app.
            NavigationManager.NavigateTo("", false, false);
        }
    }
}
