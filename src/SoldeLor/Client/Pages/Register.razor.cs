/*
 * Code-behind for an account registration page. At startup it stores the app's base URI on the
 * UserRegister model, then a valid submit sends that model through IAuthService.Register. Success
 * opens a confirmation popup whose closing navigates to /login, while failure shows the service's
 * message in the message field.
 */
using System.Net.Http.Headers;
using System.Text.Json;
using Blazored.LocalStorage;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using SoldeLor.Client.Auth;
using SoldeLor.Client.Services;
using SoldeLor.Client.Services.AuthService;
using SoldeLor.Shared.GE.DTO;

namespace SoldeLor.Client.Pages;

public partial class Register
{
    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    [Inject]
    private ILocalStorageService LocalStorage { get; set; }
    [Inject]
    private IAuthService AuthService { get; set; }

    private string title = "Creación de cuenta";
    private string message = "";
    private string popupHeader = string.Empty;
    private string popupMessage = string.Empty;
    private bool PopupVisible { get; set; }
    private UserRegister Data = new UserRegister();

    protected override void OnInitialized()
    {
        // Set once when the component initializes, so every submit from this page carries the base
        // URI.
        Data.URL = NavigationManager.BaseUri;
    }

    private void GotoLoginFormClick()
    {
        // Clears any error text left from an earlier failed submit.
        message = "";
    }

    private async Task HandleValidSubmit()
    {
        var response = await AuthService.Register(Data);

        if (response.Success)
        {
            popupHeader = "Información";
            popupMessage = "Su cuenta ha sido creada. Revise su correo electrónico y deberá seguir el enlace para activarla.";
            PopupVisible = true;
        }
        else
        {
            // On failure no popup opens; the service's own message is shown instead.
            message = response.Message;
        }
    }
    private void HandleInvalidSubmit()
    {
        message = "Ha sucedido un error.";
    }
    private async Task PopupClosed()
    {
        // With forceLoad and replace both false, this is client-side routing that adds a new
        // history entry.
        NavigationManager.NavigateTo("/login", false, false);
    }
}
