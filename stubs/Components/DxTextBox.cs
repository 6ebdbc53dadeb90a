// Stand-in for DevExpress Blazor's DxTextBox (not served here): an <input class="form-control"> that reports changes to TextChanged and the EditContext.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxTextBox : ComponentBase
{
    [CascadingParameter] private EditContext EditContext { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public EventCallback<string> TextChanged { get; set; }
    [Parameter] public Expression<Func<string>> TextExpression { get; set; }
    [Parameter] public string NullText { get; set; }
    [Parameter] public bool Password { get; set; }
    /// <summary>Accepted for compatibility; the stand-in shows no clear button.</summary>
    [Parameter] public DataEditorClearButtonDisplayMode ClearButtonDisplayMode { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "input");
        b.AddMultipleAttributes(1, AdditionalAttributes);
        b.AddAttribute(2, "type", Password ? "password" : "text");
        b.AddAttribute(3, "class", "form-control");
        b.AddAttribute(4, "placeholder", NullText);
        b.AddAttribute(5, "value", Text);
        // Edits are reported only on the change event. Unlike DevExpress's DxTextBox, this stub
        // has no BindValueMode, so a BindValueMode that is passed in lands in AdditionalAttributes
        // as an HTML attribute.
        b.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        b.CloseElement();
    }

    private async Task OnChange(ChangeEventArgs e)
    {
        Text = e.Value?.ToString();
        await TextChanged.InvokeAsync(Text);
        if (EditContext != null && TextExpression != null)
            EditContext.NotifyFieldChanged(FieldIdentifier.Create(TextExpression));
    }
}
