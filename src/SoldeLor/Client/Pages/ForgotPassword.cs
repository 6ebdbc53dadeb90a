/*
 * Renders a password-recovery page with an email form validated by data annotations, a modal
 * information popup and an error paragraph under the card. OnInitializedAsync puts the app's base
 * URI into the shared request before any submit can happen, so it travels to the auth service
 * together with the typed email. A valid submit sends that request; when the result reports
 * success, the popup opens with the returned message, and closing it navigates to the app root. An
 * invalid submit only sets the error text shown under the card.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SoldeLor.Client.Services.AuthService;
using SoldeLor.Shared.GE.DTO;

namespace SoldeLor.Client.Pages
{
    [Route("/forgot-password")]
    public class ForgotPassword : ComponentBase
    {
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private ILocalStorageService LocalStorage { get; set; }

        [Inject]
        private IAuthService AuthService { get; set; }

        /// <summary>
        /// Shown twice: as the last part of the browser tab title and as the card header.
        /// </summary>
        private string title = "Recuperación de contraseña";
        /// <summary>
        /// Starts empty and is set only by HandleInvalidSubmit.
        /// </summary>
        private string message = "";
        /// <summary>
        /// Bound both ways to the popup through Visible and VisibleChanged, so when the popup
        /// closes itself the false value is written back here.
        /// </summary>
        private bool PopupVisible { get; set; }
        private string popupHeader = string.Empty;
        private string popupMessage = string.Empty;
        /// <summary>
        /// The one instance used as the form model; Email is filled by the text box and URL by
        /// OnInitializedAsync.
        /// </summary>
        UserForgotPassword request = new UserForgotPassword();

        /// <summary>
        /// Sequence numbers are fixed per source position so the renderer can diff trees; a new
        /// element needs its own number rather than a reused or reordered one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Produces a tab title of the form "brand - title" from the three content pieces.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", new RenderFragment(titleBuilder =>
            {
                titleBuilder.AddContent(2, "DALVOLIN - Tableros Analíticos");
                titleBuilder.AddContent(3, " - ");
                titleBuilder.AddContent(4, title);
            }));
            builder.CloseComponent();

            // Escape, outside clicks and the header close button are all disabled, so the footer
            // button is the only way to close the popup.
            builder.OpenComponent<DxPopup>(5);
            builder.AddAttribute(6, "HeaderText", popupHeader);
            builder.AddAttribute(7, "BodyText", popupMessage);
            builder.AddAttribute(8, "ShowFooter", true);
            builder.AddAttribute(9, "CloseOnEscape", false);
            builder.AddAttribute(10, "CloseOnOutsideClick", false);
            builder.AddAttribute(11, "ShowCloseButton", false);
            // Closed fires after the popup hides, which is what triggers the navigation in
            // PopupClosed.
            builder.AddAttribute(12, "Closed", EventCallback.Factory.Create<PopupClosedEventArgs>(this, PopupClosed));
            builder.AddAttribute(13, "Visible", PopupVisible);
            builder.AddAttribute(14, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => PopupVisible = value));
            builder.AddAttribute(15, "FooterContentTemplate", new RenderFragment<IPopupElementInfo>(popupInfo => footerBuilder =>
            {
                footerBuilder.OpenComponent<DxButton>(16);
                footerBuilder.AddAttribute(17, "RenderStyle", ButtonRenderStyle.Primary);
                footerBuilder.AddAttribute(18, "Text", "Aceptar");
                // The button calls the popup's own close callback instead of setting PopupVisible,
                // so the Closed event still runs.
                footerBuilder.AddAttribute(19, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, popupInfo.CloseCallback));
                footerBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "card w-50");
            builder.OpenComponent<EditForm>(22);
            builder.AddAttribute(23, "Model", request);
            // EditForm runs validation on submit and calls exactly one of these two handlers
            // depending on the result.
            builder.AddAttribute(24, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            builder.AddAttribute(25, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
            builder.AddAttribute(26, "ChildContent", new RenderFragment<EditContext>(editContext => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(27);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(28, "div");
                formBuilder.AddAttribute(29, "class", "card-header text-center py-3");
                formBuilder.OpenElement(30, "h4");
                formBuilder.AddContent(31, title);
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(32, "div");
                formBuilder.AddAttribute(33, "class", "card-body");
                formBuilder.OpenComponent<DxFormLayout>(34);
                formBuilder.AddAttribute(35, "ChildContent", new RenderFragment(layoutBuilder =>
                {
                    layoutBuilder.OpenComponent<DxFormLayoutItem>(36);
                    layoutBuilder.AddAttribute(37, "ColSpanMd", 12);
                    layoutBuilder.AddAttribute(38, "Template", new RenderFragment<object>(emailItem => itemBuilder =>
                    {
                        // The same expression is given to the text box and to ValidationMessage so
                        // that validation errors for Email show under this field.
                        Expression<Func<string>> emailField = () => request.Email;

                        itemBuilder.OpenComponent<DxTextBox>(39);
                        itemBuilder.AddAttribute(40, "NullText", "Correo electrónico");
                        itemBuilder.AddAttribute(41, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Never);
                        // Text and TextChanged form a two-way binding to request.Email.
                        itemBuilder.AddAttribute(42, "Text", request.Email);
                        itemBuilder.AddAttribute(43, "TextChanged", EventCallback.Factory.Create<string>(this, value => request.Email = value));
                        itemBuilder.AddAttribute(44, "TextExpression", emailField);
                        itemBuilder.CloseComponent();

                        itemBuilder.OpenElement(45, "div");
                        itemBuilder.AddAttribute(46, "class", "text-danger");
                        itemBuilder.OpenComponent<ValidationMessage<string>>(47);
                        itemBuilder.AddAttribute(48, "For", emailField);
                        itemBuilder.CloseComponent();
                        itemBuilder.CloseElement();
                    }));
                    layoutBuilder.CloseComponent();

                    layoutBuilder.OpenComponent<DxFormLayoutItem>(49);
                    layoutBuilder.AddAttribute(50, "ColSpanMd", 12);
                    layoutBuilder.AddAttribute(51, "Template", new RenderFragment<object>(buttonItem => itemBuilder =>
                    {
                        itemBuilder.OpenComponent<DxButton>(52);
                        itemBuilder.AddAttribute(53, "CssClass", "w-100");
                        itemBuilder.AddAttribute(54, "RenderStyle", ButtonRenderStyle.Primary);
                        // Makes the button submit the surrounding EditForm, which starts
                        // validation.
                        itemBuilder.AddAttribute(55, "SubmitFormOnClick", true);
                        itemBuilder.AddAttribute(56, "Text", "Recuperar contraseña");
                        itemBuilder.CloseComponent();
                    }));
                    layoutBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Sits outside the card, so the error text appears below the form.
            builder.OpenElement(57, "p");
            builder.AddAttribute(58, "class", "text-danger");
            builder.AddContent(59, message);
            builder.CloseElement();
        }

        /// <summary>
        /// Nothing is awaited, so this runs to completion synchronously before the first render
        /// finishes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            request.URL = NavigationManager.BaseUri;
        }

        private async Task HandleValidSubmit()
        {
            var result = await AuthService.ForgotPassword(request);

            // Only a successful result changes the page; the popup text comes from the service.
            if (result.Success)
            {
                popupHeader = "Información";
                popupMessage = result.Message;
                PopupVisible = true;
            }
        }

        /// <summary>
        /// Reached when data-annotation validation of the request fails.
        /// </summary>
        private void HandleInvalidSubmit()
        {
            message = "Ha sucedido un error.";
        }

        /// <summary>
        /// An empty relative URI resolves to the base URI, so this goes to the root route with
        /// client-side navigation and a new history entry.
        /// </summary>
        async Task PopupClosed()
        {
            NavigationManager.NavigateTo("", false, false);
        }
    }
}
