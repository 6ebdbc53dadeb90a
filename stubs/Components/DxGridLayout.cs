// Stand-in for DevExpress Blazor's DxGridLayout, DxGridLayoutRow, DxGridLayoutColumn and DxGridLayoutItem (not served here): a CSS grid.
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

/// <summary>
/// No RowSpacing or ColumnSpacing parameter exists here, so the grid gets no gaps, unlike
/// DevExpress's layout, which accepts both.
/// </summary>
public class DxGridLayout : ComponentBase
{
    [Parameter] public string CssClass { get; set; }
    [Parameter] public RenderFragment Rows { get; set; }
    [Parameter] public RenderFragment Columns { get; set; }
    [Parameter] public RenderFragment Items { get; set; }

    internal readonly List<DxGridLayoutRow> RowList = new();
    internal readonly List<DxGridLayoutColumn> ColumnList = new();
    private string renderedStyle;

    internal bool HasArea(string area) =>
        RowList.Any(r => (r.Areas ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Contains(area));

    private string Style()
    {
        var cols = ColumnList.Count == 0 ? "1fr" : string.Join(" ", ColumnList.Select(c => c.Width));
        return "display: grid; grid-template-areas: " + string.Join(" ", RowList.Select(r => $"\"{r.Areas}\"")) +
               "; grid-template-rows: " + string.Join(" ", RowList.Select(r => r.Height)) +
               "; grid-template-columns: " + cols + ";";
    }

    /// <summary>Called by rows and columns when they appear, change or go away.</summary>
    internal void Changed()
    {
        if (Style() != renderedStyle) StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        renderedStyle = Style();
        b.OpenComponent<CascadingValue<DxGridLayout>>(0);
        b.AddAttribute(1, "Value", this);
        b.AddAttribute(2, "IsFixed", true);
        b.AddAttribute(3, "ChildContent", (RenderFragment)(c =>
        {
            c.AddContent(4, Rows);
            c.AddContent(5, Columns);
            c.OpenElement(6, "div");
            c.AddAttribute(7, "class", CssClass);
            c.AddAttribute(8, "style", renderedStyle);
            c.AddContent(9, Items);
            c.CloseElement();
        }));
        b.CloseComponent();
    }
}

/// <summary>Base for rows and columns: registers with the parent layout while it exists.</summary>
public abstract class DxGridLayoutPart : ComponentBase, IDisposable
{
    [CascadingParameter] internal DxGridLayout Layout { get; set; }

    internal abstract void Register(bool add);

    protected override void OnInitialized() => Register(true);
    protected override void OnParametersSet() => Layout?.Changed();

    public void Dispose()
    {
        Register(false);
        Layout?.Changed();
    }
}

public class DxGridLayoutRow : DxGridLayoutPart
{
    [Parameter] public string Areas { get; set; }
    [Parameter] public string Height { get; set; } = "1fr";

    internal override void Register(bool add)
    {
        if (add) Layout?.RowList.Add(this); else Layout?.RowList.Remove(this);
    }
}

public class DxGridLayoutColumn : DxGridLayoutPart
{
    [Parameter] public string Width { get; set; } = "1fr";

    internal override void Register(bool add)
    {
        if (add) Layout?.ColumnList.Add(this); else Layout?.ColumnList.Remove(this);
    }
}

/// <summary>
/// Items are placed only by Area; DevExpress's item also takes Row, Column, RowSpan and ColumnSpan,
/// which this stub lacks.
/// </summary>
public class DxGridLayoutItem : ComponentBase
{
    [CascadingParameter] private DxGridLayout Layout { get; set; }
    [Parameter] public string Area { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public RenderFragment Template { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", CssClass);
        b.AddAttribute(2, "style", $"grid-area: {Area};" + (Layout?.HasArea(Area) == false ? " display: none;" : ""));
        b.AddContent(3, Template);
        b.CloseElement();
    }
}
