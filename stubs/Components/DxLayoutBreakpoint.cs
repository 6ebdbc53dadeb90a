// Stand-in for DevExpress Blazor's DxLayoutBreakpoint (not served here): tracks a media query through wwwroot/breakpoint.js.
using Microsoft.JSInterop;

namespace DevExpress.Blazor;

public class DxLayoutBreakpoint : ComponentBase, IAsyncDisposable
{
    [Inject] private IJSRuntime JS { get; set; }
    /// <summary>
    /// Only MaxWidth is taken; DevExpress's breakpoint also accepts MinWidth and DeviceSize.
    /// Without MaxWidth the query is all, which always matches.
    /// </summary>
    [Parameter] public int? MaxWidth { get; set; }
    [Parameter] public bool IsActive { get; set; }
    [Parameter] public EventCallback<bool> IsActiveChanged { get; set; }

    private IJSObjectReference module;
    private DotNetObjectReference<DxLayoutBreakpoint> self;

    private string Query => MaxWidth is int max ? $"(max-width: {max}px)" : "all";

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender) return;
        module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Stubs.Components/breakpoint.js");
        self = DotNetObjectReference.Create(this);
        await OnMatchChanged(await module.InvokeAsync<bool>("observe", self, Query));
    }

    /// <summary>Called by the script on every change of the media query result.</summary>
    [JSInvokable]
    public Task OnMatchChanged(bool matches) => InvokeAsync(async () =>
    {
        if (matches == IsActive) return;
        IsActive = matches;
        await IsActiveChanged.InvokeAsync(matches);
    });

    public async ValueTask DisposeAsync()
    {
        self?.Dispose();
        if (module == null) return;
        try { await module.DisposeAsync(); }
        catch (JSDisconnectedException) { }
    }
}
