/*
 * These tests render the layout pieces and small option components inside a fresh ClientContext
 * each. Tests that need the menu first call SignIn, so the cascading authentication state holds a
 * user and the sidebar's entries appear. Anything that appears after asynchronous loading is
 * checked with WaitForAssertion rather than a plain assertion.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using SoldeLor.Client.Shared;

namespace SoldeLor.Client.Tests;

public class LayoutTests
{
    /// <summary>
    /// Wraps MainLayout in CascadingAuthenticationState so its authorized parts see the signed-in
    /// user, and gives it a fixed Body fragment.
    /// </summary>
    static IRenderedComponent<CascadingAuthenticationState> RenderLayout(ClientContext ctx) =>
        ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<MainLayout>(m => m.Add(x => x.Body, "<p>cuerpo</p>")));

    [Fact]
    public void Choosing_a_theme_swaps_the_head_stylesheet_and_closes_the_list()
    {
        using var ctx = new ClientContext();
        // HeadOutlet is rendered next to Header so the stylesheet link that Header puts in the
        // head shows up in the same markup.
        var cut = ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<HeadOutlet>().AddChildContent<Header>());
        Assert.Contains(cut.FindAll("link"), l => l.GetAttribute("href") == "css/bootstrap/bootstrap.min.css");

        cut.Find(".theme-settings a").Click();
        cut.FindAll("#themesMenu a").First(a => a.TextContent.Contains("darkly")).Click();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#themesMenu")));
        // Comparing the whole list, not just checking that darkly is in it, proves the default
        // bootstrap link was replaced rather than joined by a second one.
        Assert.Equal(["css/themes/darkly/bootstrap.min.css"], cut.FindAll("link").Select(l => l.GetAttribute("href")));
    }

    [Fact]
    public async Task The_header_toggle_hides_and_shows_the_sidebar()
    {
        using var ctx = new ClientContext();
        await ctx.SignIn();
        var cut = RenderLayout(ctx);
        // The menu fills in only after the user is known, so "Ventas" showing up marks the point
        // where the sidebar is ready.
        cut.WaitForAssertion(() => Assert.Contains("Ventas", cut.Markup));
        var sidebar = () => cut.Find("div[style*='grid-area: sidebar']").GetAttribute("style");
        Assert.DoesNotContain("display: none", sidebar());

        cut.Find(".navbar-toggler").Click();
        cut.WaitForAssertion(() => Assert.Contains("display: none", sidebar()));
        cut.Find(".navbar-toggler").Click();
        cut.WaitForAssertion(() => Assert.DoesNotContain("display: none", sidebar()));
    }

    [Fact]
    public async Task A_narrow_window_collapses_the_sidebar_and_every_navigation_collapses_it_again()
    {
        using var ctx = new ClientContext();
        // Makes the breakpoint module's observe call return true, which the layout takes as a
        // narrow window, so it starts with the sidebar collapsed.
        ctx.JSInterop.SetupModule("./_content/Stubs.Components/breakpoint.js").Setup<bool>("observe", _ => true).SetResult(true);
        await ctx.SignIn();
        var cut = RenderLayout(ctx);
        cut.WaitForAssertion(() => Assert.Contains("sidebar collapse", cut.Markup));

        cut.Find(".navbar-toggler").Click();
        cut.WaitForAssertion(() => Assert.Contains("sidebar expand", cut.Markup));
        // Navigating while the sidebar is expanded must collapse it again without any click.
        ctx.Get<NavigationManager>().NavigateTo("Tableros/1");
        cut.WaitForAssertion(() => Assert.Contains("sidebar collapse", cut.Markup));
    }

    [Fact]
    public void OptionCheckBox_shows_its_label_and_reports_a_change_once()
    {
        using var ctx = new ClientContext();
        var changes = new List<bool>();
        var cut = ctx.Render<OptionCheckBox<bool>>(p => p.Add(x => x.CheckedChanged, value => changes.Add(value)).Add(x => x.Label, "Activo"));
        Assert.Equal("Activo", cut.Find("label").TextContent);

        cut.Find("input").Change(true);
        // The same value arrives a second time, and the list still holds a single entry, so a
        // repeated value is not reported again.
        cut.Find("input").Change(true);

        Assert.Equal([true], changes);
    }

    [Fact]
    public void OptionChartExportComponent_hands_the_clicked_format_to_ExportMethod()
    {
        using var ctx = new ClientContext();
        var formats = new List<ChartExportFormat>();
        var cut = ctx.Render<OptionChartExportComponent>(p => p.Add(x => x.ExportMethod, formats.Add));

        // The first click opens the export menu; only then is the JPEG button there to click.
        cut.FindAll("button").First(b => b.TextContent.Contains("Exportar a")).Click();
        cut.FindAll("button").First(b => b.TextContent.Contains("JPEG")).Click();

        Assert.Equal([ChartExportFormat.Jpeg], formats);
    }
}
