// Stand-in for DevExpress Blazor's DxCheckBox<T> (not served here): a bootstrap checkbox input and a label holding its child content.
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxCheckBox<T> : ComponentBase
{
    [Parameter] public string InputId { get; set; }
    [Parameter] public T Checked { get; set; }
    [Parameter] public EventCallback<T> CheckedChanged { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "input");
        b.AddAttribute(1, "type", "checkbox");
        b.AddAttribute(2, "id", InputId);
        b.AddAttribute(3, "class", "form-check-input");
        // Only a value equal to true shows as checked, so a null bool? renders unchecked, where
        // DevExpress's checkbox shows the indeterminate state.
        b.AddAttribute(4, "checked", Equals(Checked, true));
        b.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        b.CloseElement();
        b.OpenElement(6, "label");
        b.AddAttribute(7, "for", InputId);
        b.AddAttribute(8, "class", "form-check-label");
        b.AddContent(9, ChildContent);
        b.CloseElement();
    }

    private async Task OnChange(ChangeEventArgs e)
    {
        bool value = e.Value is bool v ? v : bool.TryParse(e.Value?.ToString(), out var parsed) && parsed;
        Checked = Convert(value);
        await CheckedChanged.InvokeAsync(Checked);
    }

    private static T Convert(bool value)
    {
        if (value is T t) return t;
        try { return (T)System.Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T)); }
        catch (Exception ex) when (ex is InvalidCastException or FormatException or OverflowException) { return default; }
    }
}
