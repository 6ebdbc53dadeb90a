/*
 * Renders the page header: the active theme's stylesheet links placed in the document head, a
 * button that flips the sidebar, the title link, and a login area that differs for signed-in users
 * and guests. The sidebar state lives in the parent and is exchanged through ToggleOn and
 * ToggleOnChanged, and Toggle raises the callback only on a real change. Logging out removes the
 * stored token from local storage and navigates back to the base path.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace SoldeLor.Client.Shared;

public class Header : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to every element the header emits, including those written as
    /// markup strings, so style rules keyed on it match all of them.
    /// </summary>
    private const string Scope = "b-ucm6h6pxtl";

    private ThemeItem _activeTheme = ThemeItem.Default;
    private bool _themeSwitcherShown;

    [Parameter]
    public bool ToggleOn { get; set; }

    [Parameter]
    public EventCallback<bool> ToggleOnChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // HeadContent places this fragment in the document head, so the links follow _activeTheme
        // on every render.
        RenderFragment headContent = head =>
        {
            foreach (string url in _activeTheme.StylesheetLinkUrl)
            {
                head.OpenElement(2, "link");
                head.AddAttribute(3, "href", url);
                head.AddAttribute(4, "rel", "stylesheet");
                head.AddAttribute(5, Scope);
                head.CloseElement();
            }
            // Adds an override for the grid selection background only when the theme's link list
            // contains the entry "slate".
            if (_activeTheme.StylesheetLinkUrl.Contains("slate"))
            {
                head.AddMarkupContent(6, "<style b-ucm6h6pxtl>\r\n                .dxbs-gridview {\r\n                    --selection-bg: rgba(255, 255, 255, 0.075) !important;\r\n                }\r\n            </style>");
            }
        };
        builder.OpenComponent<HeadContent>(0);
        builder.AddAttribute(1, "ChildContent", headContent);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n\r\n\r\n");

        builder.OpenElement(8, "nav");
        builder.AddAttribute(9, "class", "navbar header-navbar p-0");
        builder.AddAttribute(10, Scope);

        builder.OpenElement(11, "button");
        builder.AddAttribute(12, "class", "navbar-toggler bg-primary d-block");
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnToggleClick));
        builder.AddAttribute(14, Scope);
        builder.AddMarkupContent(15, "<span class=\"navbar-toggler-icon\" b-ucm6h6pxtl></span>");
        builder.CloseElement();
        builder.AddMarkupContent(16, "\r\n    ");

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "ms-3 fw-bold title pe-4");
        builder.AddAttribute(19, Scope);
        builder.OpenElement(20, "a");
        builder.AddAttribute(21, "href");
        builder.AddAttribute(22, Scope);
        builder.AddContent(23, "DALVOLIN - Tableros Analíticos");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n    ");

        // Signed-in users see a greeting that links to the profile page, plus a log-out button.
        // When the identity has no name, the greeting shows nothing between "Hola, " and "!".
        RenderFragment<AuthenticationState> authorized = context => user =>
        {
            user.OpenElement(27, "div");
            user.AddAttribute(28, "class", "p-2 bd-highlight");
            user.AddAttribute(29, Scope);
            user.OpenElement(30, "a");
            user.AddAttribute(31, "href", "authentication/profile");
            user.AddAttribute(32, Scope);
            user.AddContent(33, "Hola, ");
            user.AddContent(34, context.User.Identity?.Name);
            user.AddContent(35, "!");
            user.CloseElement();
            user.CloseElement();
            user.AddMarkupContent(36, "\r\n            ");
            user.OpenElement(37, "div");
            user.AddAttribute(38, "class", "p-2 bd-highlight");
            user.AddAttribute(39, Scope);
            user.OpenElement(40, "button");
            user.AddAttribute(41, "class", "nav-link btn btn-link");
            user.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LogOut));
            user.AddAttribute(43, Scope);
            user.AddContent(44, "Log out");
            user.CloseElement();
            user.CloseElement();
        };
        RenderFragment<AuthenticationState> notAuthorized = context => guest =>
        {
            guest.OpenElement(46, "div");
            guest.AddAttribute(47, "class", "p-2 bd-highlight");
            guest.AddAttribute(48, Scope);
            guest.OpenElement(49, "a");
            // The return URL is the current address relative to the base URI, escaped. For example, a
            // current page at reports/1 under the base yields login?returnUrl=reports%2F1.
            guest.AddAttribute(50, "href", "login?returnUrl=" + Uri.EscapeDataString(NavigationManager.ToBaseRelativePath(NavigationManager.Uri)));
            guest.AddAttribute(51, Scope);
            guest.AddContent(52, "Login");
            guest.CloseElement();
            guest.CloseElement();
            guest.AddMarkupContent(53, "\r\n            ");
            guest.AddMarkupContent(54, "<div class=\"p-2 bd-highlight\" b-ucm6h6pxtl><a href=\"register\" b-ucm6h6pxtl>Register</a></div>");
        };
        builder.OpenComponent<AuthorizeView>(25);
        builder.AddAttribute(26, "Authorized", authorized);
        builder.AddAttribute(45, "NotAuthorized", notAuthorized);
        builder.CloseComponent();

        builder.OpenComponent<ThemeSwitcherToggleButton>(55);
        builder.AddAttribute(56, "Active", _themeSwitcherShown);
        builder.AddAttribute(57, "ActiveChanged", EventCallback.Factory.Create<bool>(this, value => _themeSwitcherShown = value));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<ThemeSwitcherSideView>(58);
        builder.AddAttribute(59, "Visible", _themeSwitcherShown);
        builder.AddAttribute(60, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => _themeSwitcherShown = value));
        builder.AddAttribute(61, "ActiveTheme", _activeTheme);
        builder.AddAttribute(62, "ActiveThemeChanged", EventCallback.Factory.Create<ThemeItem>(this, value => _activeTheme = value));
        builder.CloseComponent();
    }

    async Task OnToggleClick()
    {
        await Toggle();
    }

    /// <summary>
    /// With no argument the flag is inverted, and with an argument it is set to that value. E.g.
    /// with ToggleOn true, Toggle() gives v false, so ToggleOn becomes false and the parent is
    /// notified; Toggle(true) would change nothing and raise no callback. ToggleOn is updated
    /// locally before the callback, so the header's own state already matches.
    /// </summary>
    async Task Toggle(bool? value = null)
    {
        var v = value == null ? !ToggleOn : (bool)value;
        if (ToggleOn != v)
        {
            ToggleOn = v;
            await ToggleOnChanged.InvokeAsync(ToggleOn);
        }
    }

    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject]
    private ILocalStorageService LocalStorage { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }


    /// <summary>
    /// Deletes the value stored under "authToken", reads the authentication state, then navigates
    /// to the base path without a full page reload.
    /// </summary>
    private async Task LogOut(MouseEventArgs args)
    {
        await LocalStorage.RemoveItemAsync("authToken");
        await AuthenticationStateProvider.GetAuthenticationStateAsync();
        NavigationManager.NavigateTo("", forceLoad: false, replace: false);
    }
}
