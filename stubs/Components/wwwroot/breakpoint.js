// Stand-in for DevExpress Blazor's DxLayoutBreakpoint script (not served here): reports media query matches to .NET.
export function observe(dotnet, query) {
    const mql = window.matchMedia(query);
    const onChange = e => dotnet.invokeMethodAsync("OnMatchChanged", e.matches)
        .catch(() => mql.removeEventListener("change", onChange));
    mql.addEventListener("change", onChange);
    return mql.matches;
}
