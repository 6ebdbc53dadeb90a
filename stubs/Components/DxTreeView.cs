// Stand-in for DevExpress Blazor's DxTreeView and DxTreeViewDataMapping (not served here): a filterable nested list built from a flat data list.
using System.Collections;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxTreeView : ComponentBase
{
    [Parameter] public IEnumerable Data { get; set; }
    /// <summary>Accepted; the stand-in keeps no selection.</summary>
    [Parameter] public bool AllowSelectNodes { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public int FilterMinLength { get; set; }
    [Parameter] public bool ShowFilterPanel { get; set; }
    /// <summary>Only ParentBranch: a match keeps its subtree and its ancestors.</summary>
    [Parameter] public NavigationFilterMode FilterMode { get; set; }
    [Parameter] public string FilterString { get; set; }
    [Parameter] public EventCallback<string> FilterStringChanged { get; set; }
    [Parameter] public RenderFragment DataMappings { get; set; }

    private DxTreeViewDataMapping mapping;

    /// <summary>
    /// Each mapping replaces the previous one, so one mapping serves every level. DevExpress's
    /// DxTreeViewDataMapping can instead target one level through its Level parameter.
    /// </summary>
    internal void SetMapping(DxTreeViewDataMapping value)
    {
        mapping = value;
        StateHasChanged();
    }

    private sealed class Node
    {
        public string Text, Url;
        public List<Node> Children = new();
    }

    private static string Read(object item, string property) =>
        string.IsNullOrEmpty(property) ? null : item.GetType().GetProperty(property)?.GetValue(item)?.ToString();

    private List<Node> BuildRoots()
    {
        var roots = new List<Node>();
        if (Data == null || mapping == null) return roots;
        var entries = Data.Cast<object>().Select(item => (
            Key: Read(item, mapping.Key),
            Parent: Read(item, mapping.ParentKey),
            Node: new Node { Text = Read(item, mapping.Text), Url = Read(item, mapping.NavigateUrl) })).ToList();
        var byKey = new Dictionary<string, Node>();
        foreach (var e in entries)
            if (e.Key != null) byKey.TryAdd(e.Key, e.Node);
        foreach (var e in entries)
        {
            var parent = string.IsNullOrEmpty(e.Parent) ? null : byKey.GetValueOrDefault(e.Parent);
            (parent == null || parent == e.Node ? roots : parent.Children).Add(e.Node);
        }
        return roots;
    }

    private bool Matches(Node n) => n.Text?.Contains(FilterString, StringComparison.OrdinalIgnoreCase) == true;

    /// <summary>Applies the filter: a matching node keeps its subtree, its ancestors stay visible.</summary>
    private List<Node> Filter(IEnumerable<Node> nodes)
    {
        var result = new List<Node>();
        foreach (var n in nodes)
        {
            if (Matches(n)) result.Add(n);
            else
            {
                var children = Filter(n.Children);
                if (children.Count > 0) result.Add(new Node { Text = n.Text, Url = n.Url, Children = children });
            }
        }
        return result;
    }

    private async Task OnFilterInput(ChangeEventArgs e)
    {
        FilterString = e.Value?.ToString();
        await FilterStringChanged.InvokeAsync(FilterString);
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<CascadingValue<DxTreeView>>(0);
        b.AddAttribute(1, "Value", this);
        b.AddAttribute(2, "IsFixed", true);
        b.AddAttribute(3, "ChildContent", DataMappings);
        b.CloseComponent();

        b.OpenElement(4, "div");
        b.AddAttribute(5, "class", CssClass);
        if (ShowFilterPanel)
        {
            b.OpenElement(6, "input");
            b.AddAttribute(7, "type", "search");
            b.AddAttribute(8, "class", "form-control");
            b.AddAttribute(9, "value", FilterString);
            b.AddAttribute(10, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnFilterInput));
            b.CloseElement();
        }
        var nodes = BuildRoots();
        bool filtering = !string.IsNullOrEmpty(FilterString) && FilterString.Length >= FilterMinLength;
        RenderList(b, filtering ? Filter(nodes) : nodes);
        b.CloseElement();
    }

    private static void RenderList(RenderTreeBuilder b, List<Node> nodes)
    {
        b.OpenElement(11, "ul");
        foreach (var n in nodes)
        {
            b.OpenElement(12, "li");
            b.OpenElement(13, n.Url != null ? "a" : "span");
            if (n.Url != null) b.AddAttribute(14, "href", n.Url);
            b.AddContent(15, n.Text);
            b.CloseElement();
            // Every level renders open with no expand or collapse control, unlike DevExpress's
            // DxTreeView, whose nodes can be collapsed.
            if (n.Children.Count > 0) RenderList(b, n.Children);
            b.CloseElement();
        }
        b.CloseElement();
    }
}

public class DxTreeViewDataMapping : ComponentBase
{
    [CascadingParameter] private DxTreeView Tree { get; set; }
    /// <summary>Names of the data items' properties holding each value.</summary>
    [Parameter] public string Text { get; set; }
    [Parameter] public string Key { get; set; }
    [Parameter] public string ParentKey { get; set; }
    [Parameter] public string NavigateUrl { get; set; }

    protected override void OnParametersSet() => Tree?.SetMapping(this);
}
