/*
 * Renders the root route as one static markup block that shows only the application logo image.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SoldeLor.Client.Pages
{
    [Route("/")]
    public class Index : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"pb-2 mw-1100\"><img class=\"rounded img-fluid\" src=\"images/dalvolin_pos_logo.png\" alt=\"Application Logo\"></div>");
        }
    }
}
