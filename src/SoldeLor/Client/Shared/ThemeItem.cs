/*
 * A theme the switcher offers: its name and the stylesheets the header links for it. "default" is
 * Bootstrap's own stylesheet; any other name is the bootstrap.min.css of that theme's folder.
 */
namespace SoldeLor.Client.Shared;

public class ThemeItem
{
    public static readonly ThemeItem Default = Create("default");

    public string Name { get; }
    public string[] StylesheetLinkUrl { get; }

    private ThemeItem(string name, string[] stylesheetLinkUrl)
    {
        Name = name;
        StylesheetLinkUrl = stylesheetLinkUrl;
    }

    public static ThemeItem Create(string name) =>
        new ThemeItem(name, new[] { name == "default" ? "css/bootstrap/bootstrap.min.css" : $"css/themes/{name}/bootstrap.min.css" });
}
