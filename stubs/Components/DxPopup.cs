// Stand-in for DevExpress Blazor's DxPopup (not served here): a bootstrap modal shown while Visible is true.
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxPopup : ComponentBase, IPopupElementInfo
{
    [Parameter] public bool Visible { get; set; }
    [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
    /// <summary>
    /// Only the HeaderText and BodyText strings fill the popup; DevExpress's popup also accepts
    /// header and body templates, which this stub lacks.
    /// </summary>
    [Parameter] public string HeaderText { get; set; }
    [Parameter] public string BodyText { get; set; }
    [Parameter] public bool ShowFooter { get; set; }
    /// <summary>Accepted; the stand-in closes only through CloseCallback or its close button.</summary>
    [Parameter] public bool CloseOnEscape { get; set; } = true;
    /// <summary>Accepted; the stand-in closes only through CloseCallback or its close button.</summary>
    [Parameter] public bool CloseOnOutsideClick { get; set; } = true;
    [Parameter] public bool ShowCloseButton { get; set; } = true;
    [Parameter] public EventCallback<PopupClosedEventArgs> Closed { get; set; }
    [Parameter] public RenderFragment<IPopupElementInfo> FooterContentTemplate { get; set; }

    /// <summary>Hides the popup, raises VisibleChanged(false) and then Closed.</summary>
    public EventCallback CloseCallback => EventCallback.Factory.Create(this, CloseAsync);

    private async Task CloseAsync()
    {
        if (!Visible) return;
        Visible = false;
        await VisibleChanged.InvokeAsync(false);
        await Closed.InvokeAsync(new PopupClosedEventArgs());
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (!Visible) return;
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", "modal d-block");
        b.AddAttribute(2, "tabindex", "-1");
        b.OpenElement(4, "div");
        b.AddAttribute(5, "class", "modal-dialog");
        b.OpenElement(6, "div");
        b.AddAttribute(7, "class", "modal-content");
        b.OpenElement(8, "div");
        b.AddAttribute(9, "class", "modal-header");
        b.OpenElement(10, "h5");
        b.AddAttribute(11, "class", "modal-title");
        b.AddContent(12, HeaderText);
        b.CloseElement();
        if (ShowCloseButton)
        {
            b.OpenElement(13, "button");
            b.AddAttribute(14, "type", "button");
            b.AddAttribute(15, "class", "btn-close");
            b.AddAttribute(16, "aria-label", "Close");
            b.AddAttribute(17, "onclick", CloseCallback);
            b.CloseElement();
        }
        b.CloseElement();
        b.OpenElement(18, "div");
        b.AddAttribute(19, "class", "modal-body");
        b.AddContent(20, BodyText);
        b.CloseElement();
        if (ShowFooter && FooterContentTemplate != null)
        {
            b.OpenElement(21, "div");
            b.AddAttribute(22, "class", "modal-footer");
            b.AddContent(23, FooterContentTemplate(this));
            b.CloseElement();
        }
        b.CloseElement();
        b.CloseElement();
        b.CloseElement();
    }
}
