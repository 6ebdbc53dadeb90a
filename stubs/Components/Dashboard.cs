// Stand-in for DevExpress Dashboard (DevExpress.DashboardBlazor / DashboardCommon / DashboardWeb, not served here): no dashboard rendering, only its inputs shown as text.
using System.Text.Json;
using Microsoft.AspNetCore.Components.Rendering;
using DevExpress.DashboardWeb;

namespace DevExpress.DashboardWeb
{
    public enum WorkingMode { Designer, ViewerOnly }
}

namespace DevExpress.DashboardCommon
{
    public class DashboardParameterState
    {
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public class DashboardState
    {
        public List<DashboardParameterState> Parameters { get; set; } = new();

        /// <summary>E.g. {"Parameters":[{"Name":"P_ID_USUARIO","Type":"System.Int32","Value":42}]}.</summary>
        public string SaveToJson() => JsonSerializer.Serialize(new
        {
            Parameters = Parameters.Select(p => new { p.Name, Type = p.Type?.FullName, p.Value }),
        });
    }
}

namespace DevExpress.DashboardBlazor
{
    public class DxDashboard : ComponentBase
    {
        /// <summary>
        /// Endpoint only lands in a data-endpoint attribute and no request is made to it, whereas
        /// the real DxDashboard loads its dashboards through that endpoint.
        /// </summary>
        [Parameter] public string Endpoint { get; set; }
        [Parameter] public string InitialDashboardState { get; set; }
        [Parameter] public WorkingMode WorkingMode { get; set; }
        /// <summary>
        /// Neither WorkingModeChanged nor DashboardIdChanged is ever raised in this stub, unlike
        /// the real DxDashboard, which raises them when the user switches mode or dashboard.
        /// </summary>
        [Parameter] public EventCallback<WorkingMode> WorkingModeChanged { get; set; }
        [Parameter] public string DashboardId { get; set; }
        [Parameter] public EventCallback<string> DashboardIdChanged { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "class", "dx-dashboard-stand-in");
            b.AddAttribute(3, "data-endpoint", Endpoint);
            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", "dashboard-id");
            b.AddContent(6, DashboardId);
            b.CloseElement();
            b.OpenElement(7, "div");
            b.AddAttribute(8, "class", "dashboard-mode");
            b.AddContent(9, WorkingMode.ToString());
            b.CloseElement();
            b.OpenElement(10, "pre");
            b.AddAttribute(11, "class", "dashboard-state");
            b.AddContent(12, InitialDashboardState);
            b.CloseElement();
            b.CloseElement();
        }
    }
}
