/*
 * Shows the sidebar menu as a filterable tree for signed-in users. The tree is built from a flat
 * list of menu records that a menu service loads once when the component initializes. The parent
 * supplies only the CSS state class that is appended to the sidebar container.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using SoldeLor.Client.Services.GE;
using SoldeLor.Shared.DTO;
using SoldeLor.Shared.GE;

namespace SoldeLor.Client.Shared;

public class NavMenu : ComponentBase
{
    [Parameter]
    public string StateCssClass { get; set; }

    private List<MenuItem> Data;
    private string FilterString { get; set; }
    private NavigationFilterMode FilterMode { get; set; } = NavigationFilterMode.ParentBranch;

    [Inject]
    IMenuItemService MenuItemService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        // Maps record properties to tree fields: Titulo is the text, CodigoMenuItem the key, Padre
        // the parent key and Url the link. Nesting therefore comes from parent keys in a flat
        // list.
        RenderFragment dataMappings = mappings => {
            mappings.OpenComponent<DxTreeViewDataMapping>(17);
            mappings.AddAttribute(18, "Text", "Titulo");
            mappings.AddAttribute(19, "Key", "CodigoMenuItem");
            mappings.AddAttribute(20, "ParentKey", "Padre");
            mappings.AddAttribute(21, "NavigateUrl", "Url");
            mappings.CloseComponent();
        };
        RenderFragment<AuthenticationState> treeView = context => tree => {
            tree.OpenComponent<DxTreeView>(7);
            tree.AddAttribute(8, "Data", Data);
            tree.AddAttribute(9, "AllowSelectNodes", true);
            tree.AddAttribute(10, "CssClass", "app-sidebar");
            // Filtering starts after two typed characters and uses ParentBranch mode. FilterString
            // is kept here through FilterStringChanged, so the typed text survives re-renders.
            tree.AddAttribute(11, "FilterMinLength", 2);
            tree.AddAttribute(12, "ShowFilterPanel", true);
            tree.AddAttribute(13, "FilterMode", FilterMode);
            tree.AddAttribute(14, "FilterString", FilterString);
            tree.AddAttribute(15, "FilterStringChanged", EventCallback.Factory.Create<string>(this, value => FilterString = value));
            tree.AddAttribute(16, "DataMappings", dataMappings);
            tree.CloseComponent();
        };
        RenderFragment authorizeView = view => {
            view.OpenComponent<AuthorizeView>(5);
            view.AddAttribute(6, "Authorized", treeView);
            view.CloseComponent();
        };

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sidebar " + StateCssClass);
        builder.AddAttribute(2, "b-xw7edoowok");
        builder.OpenComponent<CascadingAuthenticationState>(3);
        builder.AddAttribute(4, "ChildContent", authorizeView);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The first render happens while this load is still being awaited, so the tree starts with
    /// null Data. Blazor renders again after this method completes, by which time Records has been
    /// copied into Data.
    /// </summary>
    protected override async Task OnInitializedAsync() {
        await MenuItemService.GetWebMenu();
        Data = MenuItemService.Records;
    }
}
