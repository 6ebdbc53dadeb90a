/*
 * Renders a grouped list of selectable themes as a navigation menu and reports the user's choice
 * to the parent through two-way bound parameters. The parent owns both Visible and ActiveTheme.
 * When Visible is false no markup is emitted. A click on a different theme first requests that
 * theme's stylesheets through JavaScript, then raises ActiveThemeChanged and raises VisibleChanged
 * with false so the parent hides the panel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace SoldeLor.Client.Shared;


public class ThemeSwitcherSideView : ComponentBase
{
    [Parameter]
    public bool Visible { get; set; }

    [Parameter]
    public EventCallback<bool> VisibleChanged { get; set; }

    [Parameter]
    public ThemeItem ActiveTheme { get; set; }

    [Parameter]
    public EventCallback<ThemeItem> ActiveThemeChanged { get; set; }

    [Inject]
    IJSRuntime JSRuntime { get; set; }

    /// <summary>
    /// Each group title becomes a non-clickable header item, and the groups render in dictionary
    /// order, each followed by its theme names. The name a user clicks is the string passed to
    /// ThemeItem.Create.
    /// </summary>
    static readonly Dictionary<string, string[]> GroupedThemes = new Dictionary<string, string[]> {
        { "Color Themes", new string[] { "default" } },
        { "DevExpress Themes", Utils.DevExpressThemes },
        { "Bootswatch Themes", new string[] { "cerulean" ,  "cosmo" ,  "cyborg" ,  "darkly" ,  "flatly" ,  "journal" ,  "litera" ,  "lumen" ,  "lux" ,  "materia" ,  "minty" ,  "morph" ,  "pulse" ,  "purple" ,  "quartz" ,  "sandstone" ,  "simplex" ,  "sketchy" ,  "slate" ,  "solar" ,  "spacelab" ,  "superhero" ,  "united" ,  "vapor" ,  "yeti" } }
    };

    /// <summary>
    /// Sequence numbers are fixed literals per source position, so items produced by the loops
    /// share them and the renderer matches them by order. ActiveTheme must be set whenever Visible
    /// is true, because its Name is read for every theme.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        if(!Visible)
            return;

        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "id", "themesMenu");
        builder.OpenElement(2, "ul");
        builder.AddAttribute(3, "class", "nav nav-pills");
        foreach(var group in GroupedThemes) {
            builder.OpenElement(4, "li");
            builder.AddAttribute(5, "class", "nav-item theme-group");
            builder.AddContent(6, group.Key);
            builder.CloseElement();
            foreach(string theme in group.Value) {
                string activeClass = ActiveTheme.Name == theme ? "active" : "";
                builder.OpenElement(7, "li");
                builder.AddAttribute(8, "class", "nav-item");
                builder.OpenElement(9, "a");
                builder.AddAttribute(10, "class", $"nav-link {activeClass} ");
                builder.AddAttribute(11, "href", "#");
                // Each loop iteration gets its own theme variable, so every lambda captures the
                // name of its own item.
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnItemClick(theme)));
                builder.AddEventPreventDefaultAttribute(13, "onclick", true);
                builder.OpenElement(14, "span");
                // The image class is the name in lower case with spaces turned into hyphens, e.g.
                // "Dark Blue" gives "image dark-blue".
                builder.AddAttribute(15, "class", "image " + theme.ToLower().Replace(" ", "-"));
                builder.AddAttribute(16, "aria-hidden", "true");
                builder.CloseElement();
                builder.AddMarkupContent(17, "\n                            ");
                builder.OpenElement(18, "span");
                builder.AddAttribute(19, "class", "theme-name");
                builder.AddContent(20, theme);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Clicking the theme that is already active does nothing, and the panel stays open. Otherwise
    /// each stylesheet URL is requested in turn with a no-cors GET through the browser's fetch, so
    /// every file has been requested before the parent swaps the link elements. Both callbacks are
    /// then started together and awaited as a pair.
    /// </summary>
    async Task OnItemClick(string theme) {
        if(ActiveTheme.Name != theme) {
            var themeItem = ThemeItem.Create(theme);
            foreach(string url in themeItem.StylesheetLinkUrl) {
                await JSRuntime.InvokeVoidAsync("fetch", url, new { method = "GET", mode = "no-cors" });
            }
            await Task.WhenAll(ActiveThemeChanged.InvokeAsync(themeItem), VisibleChanged.InvokeAsync(false));
        }
    }
}
