// Stand-in for DevExpress Blazor's DxMenu and DxMenuItem (not served here): nested lists whose items raise the root menu's ItemClick.
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxMenu : ComponentBase
{
    [Parameter] public EventCallback<MenuItemClickEventArgs> ItemClick { get; set; }
    [Parameter] public RenderFragment Items { get; set; }

    internal Task RaiseItemClick(string text) =>
        ItemClick.InvokeAsync(new MenuItemClickEventArgs { ItemInfo = new MenuItemInfo { Text = text } });

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<CascadingValue<DxMenu>>(0);
        b.AddAttribute(1, "Value", this);
        b.AddAttribute(2, "IsFixed", true);
        b.AddAttribute(3, "ChildContent", (RenderFragment)(c =>
        {
            c.OpenElement(4, "ul");
            c.AddAttribute(5, "class", "dx-menu");
            c.AddContent(6, Items);
            c.CloseElement();
        }));
        b.CloseComponent();
    }
}

public class DxMenuItem : ComponentBase
{
    [CascadingParameter] private DxMenu Menu { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public string IconCssClass { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public RenderFragment Items { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "li");
        b.AddAttribute(1, "class", CssClass);
        b.OpenElement(2, "button");
        b.AddAttribute(3, "type", "button");
        b.AddAttribute(4, "class", "btn btn-link");
        b.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, () => Menu?.RaiseItemClick(Text) ?? Task.CompletedTask));
        if (!string.IsNullOrEmpty(IconCssClass))
        {
            b.OpenElement(6, "span");
            b.AddAttribute(7, "class", IconCssClass);
            b.CloseElement();
        }
        b.AddContent(8, Text);
        b.CloseElement();
        // Sub-items are always rendered as an open nested list here, while the real DxMenu shows
        // them only in a drop-down once their parent item is opened.
        if (Items != null)
        {
            b.OpenElement(9, "ul");
            b.AddContent(10, Items);
            b.CloseElement();
        }
        b.CloseElement();
    }
}
