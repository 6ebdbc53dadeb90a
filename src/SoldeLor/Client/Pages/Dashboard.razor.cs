/*
 * Shows a DevExpress dashboard, chosen by the id_tablero route value, only to authenticated users,
 * with the current user's numeric id passed as the dashboard parameter P_ID_USUARIO. On
 * initialisation it reads the user id from the authentication state and records the visit through
 * ILogUsuarioFormaService. When only the route value changes, the router reuses the component
 * instance. OnParametersSetAsync then sees a different id from the one remembered at
 * initialisation and forces a full reload, so the lookup, logging and initial state run again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using System.Security.Claims;
using System.IO;
using DevExpress.DashboardWeb;
using DevExpress.DashboardBlazor;
using DevExpress.DashboardCommon;
using SoldeLor.Client.Services.GE;

namespace SoldeLor.Client.Pages
{

    [Route("/Tableros/{id_tablero}")]
    public class Dashboard : ComponentBase
    {
        [Inject]
        private ILogUsuarioFormaService LogUsuarioFormaService { get; set; }
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        private NavigationManager NavManager { get; set; }
        [Parameter]
        public string id_tablero { get; set; } =string.Empty;
        /// <summary>
        /// Starts in viewer-only mode and is updated through WorkingModeChanged.
        /// </summary>
        WorkingMode workingMode = WorkingMode.ViewerOnly;

        /// <summary>
        /// -1 only until OnInitializedAsync runs; after that it holds the parsed id, or 0 if
        /// parsing fails.
        /// </summary>
        int pIdUsuario = -1;
        
        /// <summary>
        /// Rebuilt on every read into JSON holding a single int parameter; for example, pIdUsuario
        /// 42 gives P_ID_USUARIO = 42. It is passed as the initial state, so it applies when the
        /// dashboard loads.
        /// </summary>
        public string DashboardStateString
        {
            get
            {
                DashboardState dashboardState = new DashboardState();
                dashboardState.Parameters.Add(new DashboardParameterState() { Name = "P_ID_USUARIO", Type = typeof(int), Value = pIdUsuario });
                return dashboardState.SaveToJson();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width: 100%; height: 100%;");
            builder.OpenComponent<CascadingAuthenticationState>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(stateBuilder =>
            {
                // Only Authorized content is supplied, so an unauthenticated user sees an empty
                // container.
                stateBuilder.OpenComponent<AuthorizeView>(4);
                stateBuilder.AddAttribute(5, "Authorized", (RenderFragment<AuthenticationState>)(authState => viewBuilder =>
                {
                    viewBuilder.OpenComponent<DxDashboard>(6);
                    // Dashboard definitions and data are requested from this path, relative to the
                    // app's base address.
                    viewBuilder.AddAttribute(7, "Endpoint", "api/dashboard");
                    viewBuilder.AddAttribute(8, "style", "width: 100%; height: 100%;");
                    viewBuilder.AddAttribute(9, "InitialDashboardState", DashboardStateString);
                    viewBuilder.AddAttribute(10, "WorkingMode", workingMode);
                    viewBuilder.AddAttribute(11, "WorkingModeChanged", EventCallback.Factory.Create<WorkingMode>(this, value => workingMode = value));
                    viewBuilder.AddAttribute(12, "DashboardId", id_tablero);
                    // Updates the field when the viewer switches dashboards; initialIdTablero is
                    // left unchanged.
                    viewBuilder.AddAttribute(13, "DashboardIdChanged", EventCallback.Factory.Create<string>(this, value => id_tablero = value));
                    viewBuilder.CloseComponent();
                }));
                stateBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            initialIdTablero = id_tablero;

            var state = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            // The substring match accepts both the full NameIdentifier claim URI and a short
            // "nameidentifier" type.
            var userId = state.User.FindFirst(c => c.Type.Contains("nameidentifier"))?.Value;

            // The result is ignored. A missing or non-numeric claim makes TryParse set pIdUsuario
            // to 0, so the -1 default is overwritten either way.
            int.TryParse(userId, out pIdUsuario);

            // Runs once per component instance, so each full load of a dashboard records one
            // visit.
            await LogUsuarioFormaService.AddRecord(id_tablero);
        }

        /// <summary>
        /// Holds the route id seen at initialisation; it stays empty until OnInitializedAsync has
        /// run.
        /// </summary>
        private string initialIdTablero = string.Empty;

        /// <summary>
        /// The first call follows OnInitializedAsync with equal ids, so nothing happens. Moving
        /// from /Tableros/A to /Tableros/B later gives B ≠ A and triggers a reload.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (!string.IsNullOrWhiteSpace(initialIdTablero) && initialIdTablero != id_tablero)
            {
                ReloadPage();
            }
        }

        public void ReloadPage()
        {
            // NavManager.Uri already holds the new route, and forceLoad true reloads the whole app
            // so that a fresh component instance is built for it.
            NavManager.NavigateTo(NavManager.Uri, true);
        }

    }
}
