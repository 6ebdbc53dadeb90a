/*
 * Wraps a DevExpress check box of value type T and passes changes to the parent through the
 * Checked/CheckedChanged pair used for two-way binding.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace SoldeLor.Client.Shared
{
    public class OptionCheckBox<T> : ComponentBase
    {
        /// <summary>
        /// A new id for each instance keeps InputId unique when several of these share a page.
        /// </summary>
        private readonly string id = Guid.NewGuid().ToString();

        [Parameter]
        public T Checked { get; set; }

        [Parameter]
        public EventCallback<T> CheckedChanged { get; set; }

        [Parameter]
        public string Label { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxCheckBox<T>>(0);
            builder.AddAttribute(1, "InputId", id);
            builder.AddAttribute(2, "Checked", Checked);
            builder.AddAttribute(3, "CheckedChanged", EventCallback.Factory.Create<T>(this, OnCheckedChange));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(label => label.AddContent(5, Label)));
            builder.CloseComponent();
        }

        protected void OnCheckedChange(T newValue)
        {
            // Equal values are dropped, so a repeated event doesn't notify the parent. Checked is
            // set first so this box shows the new value even if the parent never passes it back.
            if (!object.Equals(Checked, newValue))
            {
                Checked = newValue;
                CheckedChanged.InvokeAsync(newValue);
            }
        }
    }
}
