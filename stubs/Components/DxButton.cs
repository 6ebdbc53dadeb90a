// Stand-in for DevExpress Blazor's DxButton (not served here): a bootstrap <button>.
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor;

/// <summary>
/// DevExpress's button also takes parameters such as Enabled and IconCssClass that this stub lacks.
/// </summary>
public class DxButton : ComponentBase
{
    [Parameter] public string Text { get; set; }
    [Parameter] public ButtonRenderStyle RenderStyle { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool SubmitFormOnClick { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> Click { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "button");
        b.AddAttribute(1, "type", SubmitFormOnClick ? "submit" : "button");
        b.AddAttribute(2, "class", $"btn btn-{RenderStyle.ToString().ToLowerInvariant()} {CssClass}".Trim());
        if (Click.HasDelegate) b.AddAttribute(3, "onclick", Click);
        b.AddContent(4, Text);
        b.CloseElement();
    }
}
