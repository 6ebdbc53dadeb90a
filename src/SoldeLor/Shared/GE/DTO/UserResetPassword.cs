/*
 * Model for setting a new password: Password is required and ConfirmPassword must equal it. Token
 * carries no annotation, so an empty token still passes validation.
 */
using System.ComponentModel.DataAnnotations;

namespace SoldeLor.Shared.GE.DTO;

public class UserResetPassword
{
    [Required(ErrorMessage = "La contraseña es obligatoria.")]
    public string Password { get; set; } = string.Empty;

    [Compare(nameof(Password), ErrorMessage = "Las contraseñas no coinciden.")]
    public string ConfirmPassword { get; set; } = string.Empty;

    /// <summary>The token from the mailed link.</summary>
    public string Token { get; set; } = string.Empty;
}
