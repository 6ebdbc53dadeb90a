/*
 * Renders a cog link that asks the parent to flip a two-way bound Active flag, and puts the flag
 * into the class as "True" or "False".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace SoldeLor.Client.Shared;

public class ThemeSwitcherToggleButton : ComponentBase
{
    [Parameter]
    public bool Active { get; set; }
    [Parameter]
    public EventCallback<bool> ActiveChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "align", "right");
        builder.AddAttribute(2, "class", $"theme-settings {Active}");
        builder.OpenElement(3, "a");
        builder.AddAttribute(4, "class", "nav-item nav-link");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddEventPreventDefaultAttribute(6, "onclick", true);
        builder.AddAttribute(7, "href", "#");
        builder.AddMarkupContent(8, "<span class=\"oi oi-cog\"></span>");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Active is not changed here, so the new state shows only after the parent passes the negated
    /// value back.
    /// </summary>
    async Task OnClick() {
        await ActiveChanged.InvokeAsync(!Active);
    }
}
