/*
 * Registration form model: a required, well-formed email and a required password whose
 * confirmation must match. URL carries no annotation, so an empty URL still passes validation.
 */
using System.ComponentModel.DataAnnotations;

namespace SoldeLor.Shared.GE.DTO;

public class UserRegister
{
    [Required(ErrorMessage = "El correo electrónico es obligatorio."), EmailAddress(ErrorMessage = "El correo electrónico no es válido.")]
    public string Email { get; set; } = string.Empty;

    [Required(ErrorMessage = "La contraseña es obligatoria.")]
    public string Password { get; set; } = string.Empty;

    [Compare(nameof(Password), ErrorMessage = "Las contraseñas no coinciden.")]
    public string ConfirmPassword { get; set; } = string.Empty;

    /// <summary>The client's base address; the verification link is built on it.</summary>
    public string URL { get; set; } = string.Empty;
}
