/*
 * Renders a page where a signed-in user enters an email, a new password and its confirmation, and
 * sends them through IAuthService.AssignPassword. Each text box is bound to a property of the
 * single UserAssignPassword instance in Data. EditForm with DataAnnotationsValidator decides
 * whether HandleValidSubmit or HandleInvalidSubmit runs. A successful call fills the popup texts
 * and shows a modal popup, and closing it raises PopupClosed, which navigates to the site root.
 * Failures are written to message, which is shown in red below the card.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Blazored.LocalStorage;
using SoldeLor.Client.Services.AuthService;
using CoreCommon;
using SoldeLor.Shared.GE.DTO;
using DevExpress.Blazor;

namespace SoldeLor.Client.Pages
{
    [Authorize]
    [Route("/assign-password/")]
    public class AssignPassword : ComponentBase
    {
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private ILocalStorageService LocalStorage { get; set; }
        [Inject]
        private IAuthService AuthService { get; set; }
        
        [Parameter]
        public string token { get; set; } = string.Empty;

        /// <summary>
        /// Used both in the browser tab title and in the card heading.
        /// </summary>
        private string title = "Asignación de contraseña";
        /// <summary>
        /// Empty until a submit fails, then shown in the red paragraph at the bottom of the page.
        /// </summary>
        private string message = "";

        private string popupHeader = string.Empty;
        private string popupMessage = string.Empty;
        /// <summary>
        /// One instance is shared by the form, the text boxes and the service call. Passing the
        /// same reference on every render lets EditForm keep its EditContext and validation state.
        /// </summary>
        private UserAssignPassword Data = new UserAssignPassword();

        /// <summary>
        /// Set to true only after a successful submit, and written back to false by the popup's
        /// VisibleChanged callback.
        /// </summary>
        private bool PopupVisible { get; set;}

        /// <summary>
        /// Sequence numbers are fixed per call site so the renderer's diff can match frames between
        /// renders. Each RenderFragment lambda has its own sequence scope, so nested fragments may
        /// start again at 0.
        /// </summary>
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

            // Escape, outside click and the close button are all disabled, so the footer button is
            // the only way to dismiss the popup, and that raises Closed and then PopupClosed.
            builder.OpenComponent<DxPopup>(5);
            builder.AddAttribute(6, "HeaderText", popupHeader);
            builder.AddAttribute(7, "BodyText", popupMessage);
            builder.AddAttribute(8, "ShowFooter", true);
            builder.AddAttribute(9, "CloseOnEscape", false);
            builder.AddAttribute(10, "CloseOnOutsideClick", false);
            builder.AddAttribute(11, "ShowCloseButton", false);
            builder.AddAttribute(12, "Closed", EventCallback.Factory.Create<PopupClosedEventArgs>(this, PopupClosed));
            builder.AddAttribute(13, "Visible", PopupVisible);
            // Keeps the field in step with the popup once it hides itself, so a later render does
            // not pass a stale true back in.
            builder.AddAttribute(14, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => PopupVisible = value));
            builder.AddAttribute(15, "FooterContentTemplate", (RenderFragment<IPopupElementInfo>)(popupInfo => footerBuilder =>
            {
                footerBuilder.OpenComponent<DxButton>(16);
                footerBuilder.AddAttribute(17, "RenderStyle", ButtonRenderStyle.Primary);
                footerBuilder.AddAttribute(18, "Text", "Aceptar");
                // CloseCallback hides the popup, which then fires the Closed callback set above.
                footerBuilder.AddAttribute(19, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, popupInfo.CloseCallback));
                footerBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "card w-50");
            builder.OpenComponent<EditForm>(22);
            builder.AddAttribute(23, "Model", Data);
            // Runs only when DataAnnotationsValidator finds no errors on Data's annotations;
            // otherwise the invalid handler runs.
            builder.AddAttribute(24, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            builder.AddAttribute(25, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
            builder.AddAttribute(26, "ChildContent", (RenderFragment<EditContext>)(editContext => formBuilder =>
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
                formBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(layoutBuilder =>
                {
                    // Each item uses three sequence numbers from its base: 40–42, 50–52 and 60–62.
                    // Bases ten apart keep these blocks from overlapping each other and the button
                    // item at 70.
                    AddTextBoxItem(layoutBuilder, 40, "Correo electrónico", false,
                        Data.Email, value => Data.Email = value, () => Data.Email);
                    AddTextBoxItem(layoutBuilder, 50, "Contraseña", true,
                        Data.Password, value => Data.Password = value, () => Data.Password);
                    AddTextBoxItem(layoutBuilder, 60, "Confirmación de contraseña", true,
                        Data.ConfirmPassword, value => Data.ConfirmPassword = value, () => Data.ConfirmPassword);

                    // SubmitFormOnClick makes this button submit the enclosing EditForm, which
                    // runs validation and then one of the submit handlers.
                    layoutBuilder.OpenComponent<DxFormLayoutItem>(70);
                    layoutBuilder.AddAttribute(71, "ColSpanMd", 12);
                    layoutBuilder.AddAttribute(72, "Template", (RenderFragment<object>)(context => buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<DxButton>(0);
                        buttonBuilder.AddAttribute(1, "CssClass", "w-100");
                        buttonBuilder.AddAttribute(2, "RenderStyle", ButtonRenderStyle.Primary);
                        buttonBuilder.AddAttribute(3, "SubmitFormOnClick", true);
                        buttonBuilder.AddAttribute(4, "Text", "Actualizar");
                        buttonBuilder.CloseComponent();
                    }));
                    layoutBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(80, "p");
            builder.AddAttribute(81, "class", "text-danger");
            builder.AddContent(82, message);
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one layout item holding a DxTextBox and its ValidationMessage. The value argument
        /// is the text captured at render time, and valueChanged writes edits back into Data.
        /// valueExpression names the same property, so the EditContext can validate that field and
        /// ValidationMessage can show its errors.
        /// </summary>
        private void AddTextBoxItem(RenderTreeBuilder builder, int sequence, string nullText, bool isPassword,
            string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            builder.OpenComponent<DxFormLayoutItem>(sequence);
            builder.AddAttribute(sequence + 1, "ColSpanMd", 12);
            builder.AddAttribute(sequence + 2, "Template", (RenderFragment<object>)(context => itemBuilder =>
            {
                itemBuilder.OpenComponent<DxTextBox>(0);
                itemBuilder.AddAttribute(1, "NullText", nullText);
                // The two branches use different sequence numbers (2 and 3) so the diff sees
                // distinct attributes. Password boxes get masking, and only the email box gets
                // autocomplete.
                if (isPassword)
                {
                    itemBuilder.AddAttribute(2, "Password", true);
                }
                else
                {
                    itemBuilder.AddAttribute(3, "autocomplete", "on");
                }
                itemBuilder.AddAttribute(4, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                itemBuilder.AddAttribute(5, "Text", value);
                itemBuilder.AddAttribute(6, "TextChanged", EventCallback.Factory.Create<string>(this, valueChanged));
                itemBuilder.AddAttribute(7, "TextExpression", valueExpression);
                itemBuilder.CloseComponent();

                itemBuilder.OpenElement(8, "div");
                itemBuilder.AddAttribute(9, "class", "text-danger");
                itemBuilder.OpenComponent<ValidationMessage<string>>(10);
                itemBuilder.AddAttribute(11, "For", valueExpression);
                itemBuilder.CloseComponent();
                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Blazor re-renders after the awaited handler finishes, so the header, the body text and
        /// the visibility change appear together in one render.
        /// </summary>
        private async Task HandleValidSubmit()
        {
            var result = await AuthService.AssignPassword(Data);

            if(result.Success)
            {
                popupHeader = "Información";
                popupMessage = "La contraseña ha sido actualizada.";
                PopupVisible = true;
            }
            else
            {
                // Wraps the service's own message between fixed texts, so a failure reason from
                // the server reaches the user.
                message = "Ha sucedido un error. " + result.Message + " No se pudo actualizar su contraseña.";
            }
        }

        /// <summary>
        /// Field errors are already shown beside each box by ValidationMessage; this adds one
        /// general line under the card.
        /// </summary>
        private void HandleInvalidSubmit()
        {
            message = "Ha sucedido un error. No se pudo actualizar la contraseña.";
        }

        private async Task PopupClosed()
        {
            // forceLoad false navigates inside the running app without a full reload, and replace
            // false adds a history entry.
            NavigationManager.NavigateTo("/", false, false);
        }
    }
}
