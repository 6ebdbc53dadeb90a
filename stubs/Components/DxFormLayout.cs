// Stand-in for DevExpress Blazor's DxFormLayout and DxFormLayoutItem (not served here): a bootstrap row of columns.
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxFormLayout : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", "row");
        b.AddContent(2, ChildContent);
        b.CloseElement();
    }
}

public class DxFormLayoutItem : ComponentBase
{
    [Parameter] public int ColSpanMd { get; set; } = 12;
    /// <summary>Invoked with this item as its context.</summary>
    [Parameter] public RenderFragment<object> Template { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", $"col-md-{ColSpanMd} mb-2");
        if (Template != null) b.AddContent(2, Template(this));
        b.CloseElement();
    }
}
