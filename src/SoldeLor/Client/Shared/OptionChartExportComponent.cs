/*
 * Renders a one-item DevExpress menu whose submenu lists PNG, JPEG and PDF. Every click goes to
 * Export, which turns the clicked item's text into a ChartExportFormat and hands it to the
 * parent's ExportMethod. This component performs no export itself.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace SoldeLor.Client.Shared
{
    public class OptionChartExportComponent : ComponentBase
    {
        [Parameter]
        public Action<ChartExportFormat> ExportMethod { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxMenu>(0);
            builder.AddAttribute(1, "ItemClick", EventCallback.Factory.Create<MenuItemClickEventArgs>(this, Export));
            builder.AddAttribute(2, "Items", (RenderFragment)(menuBuilder =>
            {
                menuBuilder.OpenComponent<DxMenuItem>(3);
                menuBuilder.AddAttribute(4, "IconCssClass", "chart-icon chart-icon-export");
                menuBuilder.AddAttribute(5, "CssClass", "chart-export-menu");
                menuBuilder.AddAttribute(6, "Text", "Exportar a");
                menuBuilder.AddAttribute(7, "Items", (RenderFragment)(formatBuilder =>
                {
                    // Each format item uses three sequence numbers (8, 9, 10 here), so the
                    // starting numbers are spaced by three. Text is also what Export parses, so it
                    // must stay a ChartExportFormat name.
                    AddFormatItem(formatBuilder, 8, "PNG", "chart-icon chart-icon-export-to-png");
                    AddFormatItem(formatBuilder, 11, "JPEG", "chart-icon chart-icon-export-to-jpeg");
                    AddFormatItem(formatBuilder, 14, "PDF", "chart-icon chart-icon-export-to-pdf");
                }));
                menuBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private static void AddFormatItem(RenderTreeBuilder builder, int sequence, string text, string iconCssClass)
        {
            builder.OpenComponent<DxMenuItem>(sequence);
            builder.AddAttribute(sequence + 1, "Text", text);
            builder.AddAttribute(sequence + 2, "IconCssClass", iconCssClass);
            builder.CloseComponent();
        }

        private void Export(MenuItemClickEventArgs args)
        {
            // Parsing ignores case. Text naming no format, such as the "Exportar a" parent item,
            // fails to parse and is skipped, and a null ExportMethod also makes the click do
            // nothing.
            if (Enum.TryParse(args.ItemInfo.Text, true, out ChartExportFormat format))
            {
                ExportMethod?.Invoke(format);
            }
        }
    }
}
