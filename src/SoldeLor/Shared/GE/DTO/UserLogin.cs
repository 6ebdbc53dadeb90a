/*
 * Login form model: the annotations require a well-formed email and a non-empty password, and
 * report failures with Spanish messages.
 */
using System.ComponentModel.DataAnnotations;

namespace SoldeLor.Shared.GE.DTO;

public class UserLogin
{
    [Required(ErrorMessage = "El correo electrónico es obligatorio."), EmailAddress(ErrorMessage = "El correo electrónico no es válido.")]
    public string Email { get; set; } = string.Empty;

    [Required(ErrorMessage = "La contraseña es obligatoria.")]
    public string Password { get; set; } = string.Empty;
}
