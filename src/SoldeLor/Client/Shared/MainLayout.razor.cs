/*
 * Lays out the page as a grid with header, sidebar and content areas, and switches between a
 * stacked narrow layout and a two-column wide one. A breakpoint component reports when the
 * viewport is at most 1200 pixels wide; entering that mode collapses the sidebar and leaving it
 * expands the sidebar again. The expanded state is shared with Header through two-way binding and
 * with NavMenu through a CSS class. On narrow screens every navigation collapses the sidebar
 * again. The layout subscribes to navigation events when it initializes and unsubscribes when it
 * is disposed.
 */
using Blazored.LocalStorage;
using BlazorSpinner;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace SoldeLor.Client.Shared;

public class MainLayout : LayoutComponentBase, IDisposable
{
    private bool _isSidebarExpanded = true;
    private bool _isMobileLayout;
    private string NavMenuCssClass { get; set; }
    /// <summary>
    /// Setting this always overwrites the sidebar state, so a breakpoint change replaces whatever
    /// the user chose: narrow means collapsed and wide means expanded.
    /// </summary>
    private bool IsMobileLayout {
        get => _isMobileLayout;
        set {
            _isMobileLayout = value;
            IsSidebarExpanded = !_isMobileLayout;
        }
    }
    /// <summary>
    /// NavMenuCssClass changes only together with the flag. It starts as null, so the menu has no
    /// state class until the flag first changes.
    /// </summary>
    private bool IsSidebarExpanded {
        get => _isSidebarExpanded;
        set {
            if (_isSidebarExpanded != value) {
                NavMenuCssClass = value ? "expand" : "collapse";
                _isSidebarExpanded = value;
            }
        }
    }
    [Inject]
    private ILocalStorageService LocalStorage { get; set; }

    [Inject]
    AuthenticationStateProvider AuthenticationStateProvider { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<DxLayoutBreakpoint>(0);
        // IsActive and IsActiveChanged form a two-way binding, so crossing the width limit runs
        // the IsMobileLayout setter and triggers a re-render.
        builder.AddAttribute(1, "MaxWidth", 1200);
        builder.AddAttribute(2, "IsActive", IsMobileLayout);
        builder.AddAttribute(3, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsMobileLayout = value));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n\r\n");

        builder.OpenComponent<Spinner>(5);
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n\r\n");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "page");
        builder.AddAttribute(9, "b-gun3p3zwv2");
        builder.OpenComponent<DxGridLayout>(10);
        builder.AddAttribute(11, "CssClass", "page-layout");
        builder.AddAttribute(12, "Rows", (RenderFragment)RenderRows);
        builder.AddAttribute(29, "Columns", (RenderFragment)RenderColumns);
        builder.AddAttribute(34, "Items", (RenderFragment)RenderItems);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The narrow layout stacks header, sidebar and content in one column. The wide layout spans
    /// the header across both columns. When the sidebar is collapsed the second row becomes
    /// "content content", so the content fills the full width.
    /// </summary>
    private void RenderRows(RenderTreeBuilder rows) {
        if (IsMobileLayout) {
            rows.OpenComponent<DxGridLayoutRow>(13);
            rows.AddAttribute(14, "Areas", "header");
            rows.AddAttribute(15, "Height", "auto");
            rows.CloseComponent();
            rows.AddMarkupContent(16, "\r\n                ");
            rows.OpenComponent<DxGridLayoutRow>(17);
            rows.AddAttribute(18, "Areas", "sidebar");
            rows.AddAttribute(19, "Height", "auto");
            rows.CloseComponent();
            rows.AddMarkupContent(20, "\r\n                ");
            rows.OpenComponent<DxGridLayoutRow>(21);
            rows.AddAttribute(22, "Areas", "content");
            rows.CloseComponent();
        } else {
            rows.OpenComponent<DxGridLayoutRow>(23);
            rows.AddAttribute(24, "Areas", "header header");
            rows.AddAttribute(25, "Height", "auto");
            rows.CloseComponent();
            rows.AddMarkupContent(26, "\r\n                ");
            rows.OpenComponent<DxGridLayoutRow>(27);
            rows.AddAttribute(28, "Areas", IsSidebarExpanded ? "sidebar content" : "content content");
            rows.CloseComponent();
        }
    }

    /// <summary>
    /// Narrow screens define no columns, which gives a single column. Wide screens get a 20%
    /// sidebar column and a second column that takes the rest.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder columns) {
        if (!IsMobileLayout) {
            columns.OpenComponent<DxGridLayoutColumn>(30);
            columns.AddAttribute(31, "Width", "20%");
            columns.CloseComponent();
            columns.AddMarkupContent(32, "\r\n                ");
            columns.OpenComponent<DxGridLayoutColumn>(33);
            columns.CloseComponent();
        }
    }

    private void RenderItems(RenderTreeBuilder items) {
        RenderFragment headerTemplate = header => {
            header.OpenComponent<Header>(39);
            header.AddAttribute(40, "ToggleOn", IsSidebarExpanded);
            header.AddAttribute(41, "ToggleOnChanged", EventCallback.Factory.Create<bool>(this, value => IsSidebarExpanded = value));
            header.CloseComponent();
        };
        items.OpenComponent<DxGridLayoutItem>(35);
        items.AddAttribute(36, "Area", "header");
        items.AddAttribute(37, "CssClass", "layout-item");
        items.AddAttribute(38, "Template", headerTemplate);
        items.CloseComponent();
        items.AddMarkupContent(42, "\r\n            ");

        // The menu renders only for authenticated users. CascadingAuthenticationState supplies the
        // state that AuthorizeView reads.
        RenderFragment<AuthenticationState> authorizedMenu = context => menu => {
            menu.OpenComponent<NavMenu>(51);
            menu.AddAttribute(52, "StateCssClass", NavMenuCssClass);
            menu.CloseComponent();
        };
        RenderFragment authorizeView = view => {
            view.OpenComponent<AuthorizeView>(49);
            view.AddAttribute(50, "Authorized", authorizedMenu);
            view.CloseComponent();
        };
        RenderFragment sidebarTemplate = sidebar => {
            sidebar.OpenComponent<CascadingAuthenticationState>(47);
            sidebar.AddAttribute(48, "ChildContent", authorizeView);
            sidebar.CloseComponent();
        };
        items.OpenComponent<DxGridLayoutItem>(43);
        items.AddAttribute(44, "Area", "sidebar");
        items.AddAttribute(45, "CssClass", "layout-item");
        items.AddAttribute(46, "Template", sidebarTemplate);
        items.CloseComponent();
        items.AddMarkupContent(53, "\r\n            ");

        // Body is the routed page that this layout wraps.
        RenderFragment contentTemplate = content => content.AddContent(58, Body);
        items.OpenComponent<DxGridLayoutItem>(54);
        items.AddAttribute(55, "Area", "content");
        items.AddAttribute(56, "CssClass", "content px-4 layout-item");
        items.AddAttribute(57, "Template", contentTemplate);
        items.CloseComponent();
    }

    protected override void OnInitialized() {
        NavigationManager.LocationChanged += OnLocationChanged;
    }

    /// <summary>
    /// This is async void because it is an event handler. InvokeAsync moves the re-render onto the
    /// renderer's context, since the event can be raised outside it. On wide screens, navigation
    /// leaves the sidebar as it is.
    /// </summary>
    private async void OnLocationChanged(object sender, LocationChangedEventArgs args) {
        if (IsMobileLayout) {
            IsSidebarExpanded = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task Logout()
    {
        await LocalStorage.RemoveItemAsync("authToken");
        await AuthenticationStateProvider.GetAuthenticationStateAsync();
        NavigationManager.NavigateTo("", forceLoad: false, replace: false);
    }
    /// <summary>
    /// Removes the handler so the navigation manager, which outlives the layout, no longer calls
    /// into a disposed component.
    /// </summary>
    public void Dispose() {
        NavigationManager.LocationChanged -= OnLocationChanged;
    }
}
