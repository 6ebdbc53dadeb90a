/*
 * First fetches the root page over HTTP and checks that it loads the WebAssembly script. Then it
 * renders App without signing in, so the header shows the logo and a Login entry.
 */
namespace SoldeLor.Client.Tests;

public class StartTests
{
    [Fact]
    public async Task The_server_serves_the_client_and_the_root_page_shows_the_logo_and_the_header()
    {
        string page = await ClientContext.Server.CreateClient().GetStringAsync("/");
        Assert.Contains("_framework/blazor.webassembly.js", page);

        using var ctx = new ClientContext();
        var cut = ctx.Render<App>();

        cut.WaitForAssertion(() => Assert.Equal("images/dalvolin_pos_logo.png", cut.Find("img").GetAttribute("src")));
        Assert.Contains("DALVOLIN - Tableros Analíticos", cut.Find("nav.header-navbar").TextContent);
        Assert.Contains("Login", cut.Find("nav.header-navbar").TextContent);
    }
}
