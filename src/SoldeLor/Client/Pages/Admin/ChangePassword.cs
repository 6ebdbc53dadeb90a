/*
 * Renders a password-change page: an EditForm bound to one UserChangePassword request, three
 * masked text boxes and a submit button in a DevExpress form layout, and a red message paragraph
 * below. DataAnnotationsValidator checks the request, so only a valid submit reaches
 * ChangeUserPassword. That method sends the request through the auth service, shows the returned
 * message and goes to the app root on success.
 */
using CoreCommon;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SoldeLor.Client.Services.AuthService;
using SoldeLor.Shared.GE.DTO;
using Blazored.LocalStorage;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DevExpress.Blazor;

namespace SoldeLor.Client.Pages.Admin
{
    [Route("/Admin/changepassword")]
    public class ChangePassword : ComponentBase
    {

        string title = "Cambio de contraseña";
        /// <summary>
        /// Text of the red paragraph under the form. It is empty until a submit returns, and then
        /// holds the service's message, which renders nothing if it is null.
        /// </summary>
        string? message = "";
        /// <summary>
        /// The single model the form edits: the text boxes write into it and the same object is
        /// sent to the service, so typed values stay after a failed attempt.
        /// </summary>
        UserChangePassword request = new UserChangePassword();

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private ILocalStorageService LocalStorage { get; set; }
        [Inject]
        private IAuthService AuthService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "DALVOLIN - Tableros Analíticos");
                titleBuilder.AddContent(3, " - ");
                titleBuilder.AddContent(4, title);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n\r\n");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card w-50");
            builder.OpenComponent<EditForm>(8);
            // EditForm builds its EditContext from this instance, so the field expressions below
            // must point at this same object's properties for their validation messages to attach.
            builder.AddAttribute(9, "Model", request);
            // Only OnValidSubmit is wired, so a submit with annotation errors shows the field
            // messages and never calls the service.
            builder.AddAttribute(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ChangeUserPassword));
            builder.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(editContext => formBuilder =>
            {
                // Without this validator the form has no rules and every submit counts as valid.
                formBuilder.OpenComponent<DataAnnotationsValidator>(12);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(13, "div");
                formBuilder.AddAttribute(14, "class", "card-header text-center py-3");
                formBuilder.OpenElement(15, "h4");
                formBuilder.AddContent(16, title);
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(17, "div");
                formBuilder.AddAttribute(18, "class", "card-body");
                formBuilder.OpenComponent<DxFormLayout>(19);
                formBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(layoutBuilder =>
                {
                    // Each item reserves three sequence numbers because AddLayoutItem uses
                    // sequence, sequence+1 and sequence+2; 21 takes 21, 22 and 23, so the next
                    // item starts at 24.
                    AddLayoutItem(layoutBuilder, 21, PasswordField("Contraseña anterior",
                        () => request.OldPassword, value => request.OldPassword = value, () => request.OldPassword));
                    AddLayoutItem(layoutBuilder, 24, PasswordField("Nueva contraseña",
                        () => request.Password, value => request.Password = value, () => request.Password));
                    AddLayoutItem(layoutBuilder, 27, PasswordField("Confirmación de nueva contraseña",
                        () => request.ConfirmPassword, value => request.ConfirmPassword = value, () => request.ConfirmPassword));
                    AddLayoutItem(layoutBuilder, 30, context => buttonBuilder =>
                    {
                        // Numbering restarts at 0 because this fragment renders in the layout
                        // item's own tree. SubmitFormOnClick makes the click submit the enclosing
                        // EditForm, which validates first.
                        buttonBuilder.OpenComponent<DxButton>(0);
                        buttonBuilder.AddAttribute(1, "CssClass", "w-100");
                        buttonBuilder.AddAttribute(2, "RenderStyle", ButtonRenderStyle.Primary);
                        buttonBuilder.AddAttribute(3, "SubmitFormOnClick", true);
                        buttonBuilder.AddAttribute(4, "Text", "Cambiar contraseña");
                        buttonBuilder.CloseComponent();
                    });
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(33, "\r\n\r\n");

            builder.OpenElement(34, "p");
            builder.AddAttribute(35, "class", "text-danger");
            builder.AddContent(36, message);
            builder.CloseElement();
        }

        /// <summary>
        /// Gives the template a layout item spanning all 12 columns at medium width, so each field
        /// fills a row.
        /// </summary>
        private static void AddLayoutItem(RenderTreeBuilder builder, int sequence, RenderFragment<object> template)
        {
            builder.OpenComponent<DxFormLayoutItem>(sequence);
            builder.AddAttribute(sequence + 1, "ColSpanMd", 12);
            builder.AddAttribute(sequence + 2, "Template", template);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a masked text box tied to one request property: getValue supplies the shown text,
        /// setValue stores each change, and field names the property for the EditContext so the
        /// ValidationMessage lists only that property's errors. All three must refer to the same
        /// property.
        /// </summary>
        private RenderFragment<object> PasswordField(string nullText, Func<string> getValue, Action<string> setValue, Expression<Func<string>> field)
        {
            return context => fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DxTextBox>(0);
                fieldBuilder.AddAttribute(1, "NullText", nullText);
                fieldBuilder.AddAttribute(2, "Password", true);
                fieldBuilder.AddAttribute(3, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                fieldBuilder.AddAttribute(4, "Text", getValue());
                fieldBuilder.AddAttribute(5, "TextChanged", EventCallback.Factory.Create<string>(this, setValue));
                fieldBuilder.AddAttribute(6, "TextExpression", field);
                fieldBuilder.CloseComponent();

                fieldBuilder.OpenElement(7, "div");
                fieldBuilder.AddAttribute(8, "class", "text-danger");
                fieldBuilder.OpenComponent<ValidationMessage<string>>(9);
                fieldBuilder.AddAttribute(10, "For", field);
                fieldBuilder.CloseComponent();
                fieldBuilder.CloseElement();
            };
        }

        /// <summary>
        /// On success, NavigateTo with forceLoad false moves to the base URI inside the running app
        /// and adds a history entry, so the message is not seen on this page.
        /// </summary>
        async Task ChangeUserPassword()
        {
            ServiceResponse<bool> result = await AuthService.ChangePassword(request);

            message = result.Message;

            if (result.Success)
            {                
                NavigationManager.NavigateTo("", false, false);
            }
            else
            {
                message = result.Message;
            }
        }

        void HandleInvalidSubmit()
        {
            message = "Ha sucedido un error.";
        }

    }
}
